using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scene's script: collects the scene's buttons by name and hands on the back key.
/// </summary>
public class MScene : MonoBehaviour {

	private Dictionary<string, MButton> buttons = new Dictionary<string, MButton>();

	void Awake () {
		InitGui();
	}

	// Checked here, since a scene's own Update hides a base Update.
	void LateUpdate () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			OnBackClick();
		}
	}

	protected virtual void InitGui(){
		foreach(MButton button in FindObjectsOfType<MButton>()){
			buttons[button.gameObject.name] = button;
		}
	}

	protected MButton getButton(string name){
		return buttons[name];
	}

	protected virtual void OnBackClick(){
	}
}
