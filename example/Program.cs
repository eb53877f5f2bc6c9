// Plays the Unity editor's part for src/Patator.cs: builds the scene that the script expects, runs
// its frames, turns the terminal's keys into input and shows the dialog.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Program {
	/// <summary>
	/// Engine.Load empties the scene and pending coroutines first, so each call starts clean; min
	/// and max stay unparsed text until Patator reads them.
	/// </summary>
	public static Patator Scene(string min, string max) {
		Engine.Load();
		var jeu = new GameObject("Jeu").AddComponent<Patator>();
		jeu.patator = new GameObject("Patator");
		jeu.dialog = Objet<TextMesh>("Dialog");
		jeu.inputChiffreMin = Objet<InputField>("ChiffreMin");
		jeu.inputChiffreMin.GetComponent<InputField>().text = min;
		jeu.inputChiffreMax = Objet<InputField>("ChiffreMax");
		jeu.inputChiffreMax.GetComponent<InputField>().text = max;
		jeu.cestPlus = Bouton("→ C'est plus");
		jeu.cestMoins = Bouton("← C'est moins");
		jeu.cestMonChiffre = Bouton("↓ C'est mon chiffre");
		return jeu;
	}

	static GameObject Objet<T>(string name, GameObject parent = null) where T : Component, new() {
		var objet = new GameObject(name);
		objet.AddComponent<T>();
		objet.transform.SetParent(parent?.transform);
		return objet;
	}

	/// <summary>
	/// The name is the label Main prints; the button starts hidden.
	/// </summary>
	static GameObject Bouton(string name) {
		var bouton = new GameObject(name);
		Objet<Text>("Texte", bouton);
		Objet<RawImage>("Touche", bouton);
		bouton.SetActive(false);
		return bouton;
	}

	public static void Main(string[] args) {
		var jeu = Scene(args.Length > 0 ? args[0] : "0", args.Length > 1 ? args[1] : "100");
		string ecran = null;
		while (true) {
			// ReadKey(true) keeps the key from being echoed; with no key waiting, the frame runs
			// with none.
			ConsoleKey? touche = Console.KeyAvailable ? Console.ReadKey(true).Key : null;
			if (touche == ConsoleKey.Escape) return;
			if (touche == ConsoleKey.Enter) jeu.lancerJeu();
			// Keys named like a KeyCode, such as the arrows, go in for this frame only, so the
			// next frame sees them released and each press gives one GetKeyDown.
			Engine.Frame(0.02f, Enum.TryParse<KeyCode>(touche + "", out var key) ? new[] { key } : new KeyCode[0]);
			var boutons = new[] { jeu.cestMoins, jeu.cestMonChiffre, jeu.cestPlus }.Where(b => b.activeSelf).Select(b => b.name);
			var nouvel = jeu.dialog.GetComponent<TextMesh>().text + "\n\n" + string.Join("   ", boutons) + "\n\nTour : " + jeu.patator.transform.rotation.y + "°";
			// The console is rewritten only when the text changes, not on every 20 ms frame.
			if (nouvel != ecran) {
				Console.Clear();
				Console.WriteLine(ecran = nouvel);
			}
			Thread.Sleep(20);
		}
	}
}
