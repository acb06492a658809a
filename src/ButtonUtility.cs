/*
 * Animates a press of the button named on the sibling Button component. On cross-platform
 * button-down the object dips 0.01 on y over 0.05 s, and iTween's completion callback raises it
 * back and re-arms it.
 */
using UnityEngine;

public class ButtonUtility : MonoBehaviour {
	private Button buttonCtrl;private string buttonName = string.Empty;private bool isButtonDown;private Vector3 initPosition;
	
	void Start () {buttonCtrl = this.GetComponent<Button>();buttonName = buttonCtrl.buttonName;initPosition = transform.position;}

	void Update () {if (!isButtonDown && CrossPlatformInput.GetButtonDown(buttonName)){isButtonDown = true;iTween.MoveTo(gameObject, iTween.Hash("y", initPosition.y-0.01f, "time", 0.05f, "oncomplete", "CompleteHandler"));}}
	void CompleteHandler(){iTween.MoveTo(gameObject, iTween.Hash("y", initPosition.y, "time", 0.1f));isButtonDown = false;}
}
