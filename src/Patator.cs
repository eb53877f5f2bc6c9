/*
 * A number-guessing game that reads a range from two input fields and types messages into a text
 * mesh one character at a time. It then asks about a guess and halves the range each time the
 * player presses the left or right arrow. Pressing the down arrow confirms the guess and starts
 * the model spinning. The range bounds and the current guess are shared between lancerJeu and
 * Update, and a guess of -1 means no question is pending. Because changeDialog stops every
 * coroutine on this component, it also cancels any setTimeout callback still waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Patator : MonoBehaviour {

	public GameObject patator;
	public GameObject dialog;

	int chiffreMin;
	int chiffreMax;

	public GameObject inputChiffreMin;
	public GameObject inputChiffreMax;

	public GameObject cestPlus;
	public GameObject cestMoins;
	public GameObject cestMonChiffre;

	/// <summary>
	/// Update reads the arrow keys only while this is not -1.
	/// </summary>
	int chiffreDemande = -1;

	bool tournerPatator = false;

	/// <summary>
	/// This is white at half alpha, used for a button that is not held down.
	/// </summary>
	Color colorGrey = new Color(1f, 1f, 1f, 0.5f);
	Color colorWhite = new Color(1f, 1f, 1f, 1f);

	// Use this for initialization
	void Start () {
		lancerJeu();
	}

	public void lancerJeu() {

		// int.Parse throws on non-numeric text, which leaves the game state unreset.
		chiffreMin = int.Parse(inputChiffreMin.GetComponent<InputField>().text);
		chiffreMax = int.Parse(inputChiffreMax.GetComponent<InputField>().text);
		print("[" + chiffreMin + ":" + chiffreMax + "]");

		// Stops and resets the win spin and drops any pending question so the game can be started again.
		tournerPatator = false;
		patator.transform.rotation = Quaternion.identity;
		chiffreDemande = -1;

		changeDialog("Bonjour, je suis Patator !\nChoisi secrètement un chiffre entre " + chiffreMin + " et " + chiffreMax + " et je vais essayer de le deviner en te posant quelques questions...");

		// The first question comes 5 seconds later. If changeDialog runs again before then, this
		// coroutine is stopped and no question is asked.
		setTimeout(() => {
			// First guess is the range midpoint plus or minus its width/20; the int Random.Range
			// excludes its upper bound. For 0 to 100: midpoint 50, spread 5, so 45 to 54.
			chiffreDemande = Random.Range((chiffreMax-chiffreMin)/2 + chiffreMin - (chiffreMax-chiffreMin)/20,(chiffreMax-chiffreMin)/2 + chiffreMin + (chiffreMax-chiffreMin)/20);
			demander(chiffreDemande);
			cestPlus.SetActive(true);
			cestMoins.SetActive(true);
			cestMonChiffre.SetActive(true);
		}, 5);
	}

	// Update is called once per frame
	void Update () {
		if(chiffreDemande != -1) {
			if(Input.GetKeyDown(KeyCode.DownArrow)) {
				chiffreDemande = -1;
				changeDialog("Ouai ! J'ai trouvé !\nJe trouve toujours de toute façon...");
				tournerPatator = true;
				cestPlus.SetActive(false);
				cestMoins.SetActive(false);
				cestMonChiffre.SetActive(false);
				// The buttons are hidden now, so FindChild below would find nothing.
				return;
			}
			if(Input.GetKey(KeyCode.DownArrow)) {
				FindChild(cestMonChiffre.name,"Texte").GetComponent<Text>().color = colorWhite;
				FindChild(cestMonChiffre.name,"Touche").GetComponent<RawImage>().color = colorWhite;
			} else {
				FindChild(cestMonChiffre.name,"Texte").GetComponent<Text>().color = colorGrey;
				FindChild(cestMonChiffre.name,"Touche").GetComponent<RawImage>().color = colorGrey;
			}
			if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				// Left arrow means "lower", so the guess becomes the new top and the midpoint
				// rounded down is asked. For example, with a range of 0 to 50 the next guess is
				// 25.
				chiffreMax = chiffreDemande;
				chiffreDemande = (chiffreMax-chiffreMin)/2 + chiffreMin;
				demander(chiffreDemande);
			}
			if(Input.GetKey(KeyCode.LeftArrow)) {
				FindChild(cestMoins.name,"Texte").GetComponent<Text>().color = colorWhite;
				FindChild(cestMoins.name,"Touche").GetComponent<RawImage>().color = colorWhite;
			} else {
				FindChild(cestMoins.name,"Texte").GetComponent<Text>().color = colorGrey;
				FindChild(cestMoins.name,"Touche").GetComponent<RawImage>().color = colorGrey;
			}
			if(Input.GetKeyDown(KeyCode.RightArrow)) {
				// Right arrow means "higher": the guess becomes the new bottom, then the midpoint rounded
				// up is asked, so the top can be reached.
				chiffreMin = chiffreDemande;
				// For a range of 50 to 100 this gives (51)/2 + 50 = 75.
				chiffreDemande = (chiffreMax-chiffreMin+1)/2 + chiffreMin;
				demander(chiffreDemande);
			}
			if(Input.GetKey(KeyCode.RightArrow)) {
				FindChild(cestPlus.name,"Texte").GetComponent<Text>().color = colorWhite;
				FindChild(cestPlus.name,"Touche").GetComponent<RawImage>().color = colorWhite;
			} else {
				FindChild(cestPlus.name,"Texte").GetComponent<Text>().color = colorGrey;
				FindChild(cestPlus.name,"Touche").GetComponent<RawImage>().color = colorGrey;
			}
		}

		if(tournerPatator) {
			// The model turns 5 degrees about Y each frame, so its speed depends on the frame
			// rate.
			patator.transform.Rotate(0,5,0);
		}
	}

	public void setTimeout(System.Action action, float seconds) {
	    // The action runs on this component's coroutine, so StopAllCoroutines can cancel it.
	    StartCoroutine (_wait (seconds, action));
	}

	IEnumerator _wait(float time, System.Action callback) {
	    yield return new WaitForSeconds(time);
	    callback ();
	}

	public void changeDialog(string text) {
		// Stopping the earlier typing keeps two messages from overwriting each other character by
		// character.
		StopAllCoroutines();
		// The loop runs to text.Length inclusive, so the last step shows the full text, 0.02
		// seconds per character after the first.
		for(var i = 0; i <= text.Length; i ++) {
			float time = 0.02f * i;
			// The variable is declared inside the loop, so each closure keeps its own prefix.
			string textSubstring = text.Substring(0, i);
			setTimeout(() => {
				dialog.GetComponent<TextMesh>().text = textSubstring;
			}, time);
		}
	}

	public void demander(int chiffre) {
		changeDialog("Est-ce que ton chiffre est plus grand ou plus petit que " + chiffre + " ??");
	}

	GameObject FindChild(string pRoot, string pName) {
		// GameObject.Find only finds active objects. Only the direct children are searched, and
		// null is returned if none has the name.
		Transform children = GameObject.Find (pRoot).GetComponent<Transform> ();

	    foreach (Transform c in children) { 
	       	if(c.gameObject.name == pName) 
	       		return c.gameObject;
	    }
	    return null;

	}
}
