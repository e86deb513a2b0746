/*
 * Runs the start of a race. Awake spawns the chosen car at the start point, hooks it to the
 * cameras, freezes the player and all AI cars, hides the countdown images, then starts StartCam.
 * StartCam switches to the driving camera and UI, lowers the music, plays four sounds while
 * showing the four children of CounterText in turn, then enables the cars, sets
 * PositionManager.startGame and shows the minimap. btnSkip stops this component's coroutines and
 * runs StartCamImmediatly, the same countdown without the skip-button and music steps. Start
 * assigns the audio source, which is first used only after the opening one-second wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class LevelManagerNormal : MonoBehaviour
{
	/// <summary>
	/// Static, so it holds the car spawned by the latest Awake and can be read as
	/// LevelManagerNormal.Player without a reference to this component.
	/// </summary>
	public static GameObject Player;
	/// <summary>
	/// Car prefabs indexed by the saved car number minus one; a saved value above the array length
	/// gives an out-of-range index.
	/// </summary>
	public GameObject[] Cars;
	public GameObject RCCCamera;
	public GameObject StartPoint;
	public GameObject ActionCam;
	public GameObject RCCCanvas;
	public GameObject MenuCanvas;
	/// <summary>
	/// Its first four children each carry an Image: children 0, 1 and 2 appear after Sound3, Sound2
	/// and Sound1, and child 3 after SoundGo.
	/// </summary>
	public GameObject CounterText;
	public GameObject SkipButton;
	public GameObject MyMiniMap;
	public AudioClip Sound1;
	public AudioClip Sound2;
	public AudioClip Sound3;
	public AudioClip SoundGo;
	/// <summary>
	/// Assigned in Start from this object's AudioSource; the countdown plays each clip through it,
	/// replacing the previous one.
	/// </summary>
	AudioSource AS;

	void Awake(){
		// "CurrentCar" is saved one-based, so car N is Cars [N - 1]; a missing key reads as 0, so
		// the first car is the default.
		Player = Instantiate (Cars [Mathf.Max (PlayerPrefs.GetInt ("CurrentCar") - 1, 0)]);
		Player.transform.position = StartPoint.transform.position;
		Player.transform.rotation = StartPoint.transform.rotation;
		RCCCamera.GetComponent<RCC_Camera> ().playerCar = Player.transform;
		// The fixed camera is found by object name, so the scene needs an active object named
		// FixedCam with an RCC_FixedCamera.
		GameObject.Find ("FixedCam").GetComponent<RCC_FixedCamera> ().currentCar = Player.transform;
		GameObject[] AICars = GameObject.FindGameObjectsWithTag ("AICar");
		foreach (GameObject Car in AICars) {
			// AI cars stay idle, with their txtPos label blanked, until the countdown ends; each
			// tagged car needs that child.
			Car.GetComponent<RCC_AICarController> ().enabled = false;
			Car.transform.Find ("txtPos").GetComponent<TextMesh> ().text = " ";
		}
		Player.GetComponent<RCC_CarControllerV3> ().enabled = false;
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		if (ActionCam != null) {
			ActionCam.SetActive (true);
		}
		RCCCamera.SetActive (false);
		RCCCanvas.GetComponent<Canvas> ().enabled = false;
		MenuCanvas.SetActive (false);
		// Code before a coroutine's first yield runs at once inside StartCoroutine, so StartCam's
		// camera and canvas switches happen within Awake.
		StartCoroutine (StartCam ());
		StartCoroutine (StartCam ());
	}

	void Start () {
		// Scale zero hides the minimap without deactivating it; the countdown restores scale one
		// when the race starts.
		MyMiniMap.transform.localScale = new Vector3 (0, 0, 0);
		AS = GetComponent<AudioSource> ();
	}

	public void btnSkip(){
		SkipButton.SetActive (false);
		// A countdown in progress stops where it is, and the new one begins again from the first
		// sound.
		StopAllCoroutines ();
		StartCoroutine (StartCamImmediatly ());

	}

	IEnumerator StartCam () {
		if (ActionCam != null) {
			ActionCam.SetActive (false);
		}
		RCCCamera.SetActive (true);
		RCCCanvas.GetComponent<Canvas> ().enabled = true;
		MenuCanvas.SetActive (true);
		// The AI cars are collected once here; cars tagged AICar later are not enabled when the
		// countdown ends.
		GameObject[] AICars = GameObject.FindGameObjectsWithTag ("AICar");
		SkipButton.SetActive (false);
		// Music drops to a tenth so the countdown sounds carry, and returns to full one second
		// after the cars are released.
		GameObject.FindGameObjectWithTag ("MusicManager").GetComponent<AudioSource> ().volume = 0.1f;
		// Timing: after this 1 s wait, each sound is followed 0.3 s later by its image and 1.2 s
		// after that by the next sound. Images 0 to 2 each show for 1.5 s and child 3 for 1 s, so
		// the cars are released 1 + 3 × 1.5 + 0.3 + 1 = 6.8 s after the coroutine starts.
		yield return new WaitForSeconds (1f);
		AS.clip = Sound3;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = Sound2;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = Sound1;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = SoundGo;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = true;
		yield return new WaitForSeconds (1f);

		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		// Controllers are enabled only now, together with PositionManager.startGame, so the player
		// and every collected AI car start at the same moment.
		foreach (GameObject Car in AICars) {
			Car.GetComponent<RCC_AICarController> ().enabled = true;
		}
		Player.GetComponent<RCC_CarControllerV3> ().enabled = true;
		PositionManager.startGame = true;
		MyMiniMap.transform.localScale = new Vector3 (1, 1, 1);
		yield return new WaitForSeconds (1f);
		GameObject.FindGameObjectWithTag ("MusicManager").GetComponent<AudioSource> ().volume = 1;
	}

	/// <summary>
	/// Same countdown and timing as StartCam, but it leaves the skip button and music volume as
	/// they are.
	/// </summary>
	IEnumerator StartCamImmediatly () {
		if (ActionCam != null) {
			ActionCam.SetActive (false);
		}
		RCCCamera.SetActive (true);
		RCCCanvas.GetComponent<Canvas> ().enabled = true;
		MenuCanvas.SetActive (true);
		GameObject[] AICars = GameObject.FindGameObjectsWithTag ("AICar");
		yield return new WaitForSeconds (1f);
		AS.clip = Sound3;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = Sound2;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = Sound1;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = true;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		yield return new WaitForSeconds (1.2f);
		AS.clip = SoundGo;
		AS.Play ();
		yield return new WaitForSeconds (0.3f);
		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = true;
		yield return new WaitForSeconds (1f);

		CounterText.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (1).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (2).gameObject.GetComponent<Image> ().enabled = false;
		CounterText.transform.GetChild (3).gameObject.GetComponent<Image> ().enabled = false;
		foreach (GameObject Car in AICars) {
			Car.GetComponent<RCC_AICarController> ().enabled = true;
		}
		Player.GetComponent<RCC_CarControllerV3> ().enabled = true;
		PositionManager.startGame = true;
		MyMiniMap.transform.localScale = new Vector3 (1, 1, 1);
	}
}
