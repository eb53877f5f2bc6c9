/*
 * Drives Patator through the stub engine by calling Frame with chosen keys and elapsed seconds,
 * then checks the dialog text, which buttons are active, their children's colours and the patator
 * object's y turn. Each test builds a fresh scene with Program.Scene, which empties the stub's
 * scene and pending coroutines, so no test inherits another's objects. Chiffre is the shared step:
 * it answers with keys, lets seven seconds pass, and reads the guessed number from the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PatatorTests {
	static string Dialog(Patator jeu) => jeu.dialog.GetComponent<TextMesh>().text;

	// Answers with the keys, then waits until the next question is typed and returns its number.
	static int Chiffre(Patator jeu, params KeyCode[] touches) {
		// The keys are down for this zero-time frame only; the keyless frames after it release
		// them, so a later press counts as down again.
		Engine.Frame(0, touches);
		Engine.Frame(5);
		Engine.Frame(2);
		// The number is taken as the second-to-last space-separated word of the dialog.
		return int.Parse(Dialog(jeu).Split(' ')[^2]);
	}

	[Fact]
	public void StartTypesTheIntroThenAsksAroundTheMiddle() {
		var jeu = Program.Scene("1000", "1010");
		Engine.Frame(0);
		Engine.Frame(0.2f, KeyCode.LeftArrow);
		Assert.InRange(Dialog(jeu).Length, 5, 15);
		// The expected prefix comes first in StartsWith, so this checks that the partly typed
		// dialog is the start of the intro.
		Assert.StartsWith(Dialog(jeu), "Bonjour, je suis Patator !");
		// 1005 is the middle of 1000 to 1010.
		Assert.Equal(1005, Chiffre(jeu));
		Assert.True(jeu.cestPlus.activeSelf && jeu.cestMoins.activeSelf && jeu.cestMonChiffre.activeSelf);
	}

	[Fact]
	public void ArrowsHalveTheRange() {
		var jeu = Program.Scene("0", "100");
		var chiffre = Chiffre(jeu);
		var moins = chiffre / 2;
		Assert.Equal(moins, Chiffre(jeu, KeyCode.LeftArrow));
		var plus = Chiffre(jeu, KeyCode.RightArrow);
		// For example, a first guess of 50 gives 25 on LeftArrow, then (50 - 25 + 1) / 2 + 25 = 38
		// on RightArrow.
		Assert.Equal((chiffre - moins + 1) / 2 + moins, plus);
		// The top of the range, now the first guess, is reached.
		for (var i = 0; i < 10; i++) plus = Chiffre(jeu, KeyCode.RightArrow);
		Assert.Equal(chiffre, plus);
	}

	[Fact]
	public void HeldArrowLightsItsButton() {
		var jeu = Program.Scene("0", "100");
		Chiffre(jeu);
		Engine.Frame(0, KeyCode.RightArrow);
		// Iterating a stub Transform yields its children, here the Texte and Touche objects of
		// each button.
		foreach (var bouton in new[] { jeu.cestPlus, jeu.cestMoins, jeu.cestMonChiffre })
			foreach (Transform enfant in bouton.transform)
				Assert.Equal(new Color(1, 1, 1, bouton == jeu.cestPlus ? 1 : 0.5f), enfant.gameObject.GetComponent<Graphic>().color);
	}

	[Fact]
	public void DownArrowWinsThenRestartStopsTheSpinAndTheQuestion() {
		var jeu = Program.Scene("0", "100");
		Chiffre(jeu);
		Engine.Frame(0, KeyCode.LeftArrow);
		Engine.Frame(0, KeyCode.DownArrow);
		Engine.Frame(3);
		Assert.StartsWith("Ouai ! J'ai trouvé !", Dialog(jeu));
		Assert.False(jeu.cestPlus.activeSelf || jeu.cestMoins.activeSelf || jeu.cestMonChiffre.activeSelf);
		Assert.Equal(5, jeu.patator.transform.rotation.y);
		jeu.lancerJeu();
		Chiffre(jeu);
		Assert.Equal(0, jeu.patator.transform.rotation.y);
		jeu.lancerJeu();
		// 45 to 54 lies around the middle of 0 to 100.
		Assert.InRange(Chiffre(jeu, KeyCode.LeftArrow), 45, 54);
	}

	[Fact]
	public void EmptyFieldThrows() => Assert.Throws<FormatException>(() => Program.Scene("", "100").lancerJeu());
}
