/*
 * Runs the pause menu. A "Pause" press toggles it and "Cancel" closes it. Opening it enables the
 * GUI camera and canvas, nearly freezes time and unfolds the display in slices. Closing it folds
 * the display back and restores the old time scale. The static guiShown flag is read elsewhere,
 * for example by CameraFollow, which holds its pan while the menu is shown.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Static so other scripts can check it without an instance. It stays true until the closing
	/// animation finishes.
	/// </summary>
	public static bool guiShown = false;

	public GameObject guiDisplay;
	public Canvas guiCanvas;

	public EventSystem eventSys;
	public Button continueBtn;

	public Text bulletsCounter;
	public Text gemsCounter;
	public Text coinsCounter;

	/// <summary>
	/// Set in Awake, and the last Awake to run wins.
	/// </summary>
	private static GUIManager instance = null;

	protected Camera guiCamera;
	protected float oldTimeScale;

	protected GameObject highlightedButton;

	protected bool isTransitioning = false;
	public float transitionTimeStep = 0.1f;
	public int transitionSlices = 5;

	public static GUIManager Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		guiCamera = GetComponent<Camera>();
		guiCamera.enabled = false;
		guiDisplay.SetActive(false);
		guiShown = false;
	}

	void Start()
	{
		guiCanvas.gameObject.SetActive(false);
	}

	void Update()
	{
		if (guiShown)
		{
			// Remembers the last selected button and re-selects it whenever the selection is
			// cleared, so keyboard or gamepad focus is never lost.
			if (eventSys.currentSelectedGameObject != null)
			{
				highlightedButton = eventSys.currentSelectedGameObject;
			}
			else
			{
				eventSys.SetSelectedGameObject(highlightedButton);
			}
		}
		if (Input.GetButtonUp("Pause"))
		{
			if (guiShown)
			{
				ResumeGame();
			}
			else
			{
				PauseGame();
			}
		}
		else if (guiShown)
		{
			if (Input.GetButtonUp("Cancel"))
			{
				ResumeGame();
			}
		}
	}

	public void PauseGame()
	{
		guiShown = true;
		guiCamera.enabled = guiShown;
		guiCanvas.gameObject.SetActive(true);
		guiDisplay.SetActive(true);

		// Clearing first gives the continue button a fresh selection even if it was already
		// selected.
		eventSys.SetSelectedGameObject(null);
		eventSys.SetSelectedGameObject(continueBtn.gameObject);

		// If the game is paused during a camera pan, the saved scale is the pan's near-zero scale,
		// which is restored on resume.
		oldTimeScale = Time.timeScale;
		Time.timeScale = 0.00001f;

		StartCoroutine(TransitionGUI(true));
	}

	public void ResumeGame()
	{
		// Presses are ignored while the GUI is animating.
		if (isTransitioning)
		{
			return;
		}

		guiCamera.enabled = false;
		guiCanvas.gameObject.SetActive(false);
		StartCoroutine(TransitionGUI(false));
	}

	public void RestartGame()
	{
		SceneManager.LoadScene("Game");
		Time.timeScale = 1;
		guiShown = false;
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	protected IEnumerator TransitionGUI(bool show)
	{
		Vector3 originalScale = guiDisplay.transform.localScale;
		Vector3 originalPos = guiDisplay.transform.localPosition;
		Material guiMaterial = guiDisplay.GetComponent<Renderer>().material;

		isTransitioning = true;

		for (int i = 1; i <= transitionSlices; ++i)
		{
			// Showing uses indices 1 to transitionSlices, and hiding uses transitionSlices-1 down
			// to 0. With 5 slices the display grows in fifths, or shrinks to nothing.
			int index = show ? i : transitionSlices - i;
			guiDisplay.transform.localScale = new Vector3(originalScale.x, originalScale.y / transitionSlices * index, originalScale.z);
			// Moves the display up by half its missing height when showing and down when hiding.
			guiDisplay.transform.localPosition = new Vector3(originalPos.x, originalPos.y + (show ? 1f : -1f) * (originalScale.y - guiDisplay.transform.localScale.y) / 2, originalPos.z);
			guiMaterial.mainTextureScale = new Vector2(guiMaterial.mainTextureScale.x, (1f / transitionSlices) * index);
			// Showing maps the top part of the texture, and hiding maps the bottom part.
			guiMaterial.mainTextureOffset = new Vector2(guiMaterial.mainTextureOffset.x, show ? (1f - guiMaterial.mainTextureScale.y) : 0);
			// WaitForSeconds uses scaled time, so multiplying by timeScale makes each step last
			// about transitionTimeStep real seconds.
			yield return new WaitForSeconds(transitionTimeStep * Time.timeScale);
		}

		isTransitioning = false;

		if (!show)
		{
			guiShown = false;
			guiDisplay.SetActive(false);
			Time.timeScale = oldTimeScale;
			// Resets scale and position after the final step shrank the display to zero height,
			// ready for the next opening.
			guiDisplay.transform.localScale = originalScale;
			guiDisplay.transform.localPosition = originalPos;
		}
	}
}
