/*
 * Shows the combat on screen: it holds the four combatant views and two dice panels, slides a
 * camera in and out, and moves a highlight window to the combatant who is acting. While it is
 * active, Escape and Menu notifications bring up a brief notice that those buttons are disabled,
 * throttled by canPopupMenuNotice. The controller assigns the combatant fields and then calls
 * reset, showBase and placeCombatantViews before sliding in.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBCombatSheetController : MonoBehaviour
{
	//PROPS
	public UnityEngine.TextMesh noteMesh;
	
	// data
	public BBCombatant player;
	public BBCombatant proxy;
	public BBCombatant enemy1;
	public BBCombatant enemy2;
	
	//combatviews
	public BBCombatantView playerView;
	public BBCombatantView proxyView;
	
	public BBCombatantView enemy1View;
	public BBCombatantView enemy2View;
	
	// dice
	public BBCombatDiceResults playerDiceResults;
	public BBCombatDiceResults enemyDiceResults;
	
	//viewerwindow
	public UnityEngine.GameObject viewerWindow;
	public float viewerYOffset = -6.0f;
	public float viewerMovementDuration = 0.5f;
	
	//dice colors
	private Color playerDiceColor = Color.white;
	private Color enemyDiceColor = Color.white;
	
	// FIT CHEAT
	public BBSpriteController fitnessBonusSprite;
	
	// positions:
	private Vector3 positionPlayer;
	private Vector3 positionProxy;
	
	public BBCameraAnimator cameraAnimator;
	public float animFPS = 30.0f;
	private Vector3 cameraEndSave;
	private bool saveCamPosition = true;
	
	public bool canPopupMenuNotice;
	
	void Start()
	{
		// Records the two slots in their starting layout; placeCombatantViews swaps them when a
		// proxy fights.
		positionPlayer = playerView.transform.position;
		positionProxy = proxyView.transform.position;
		
		noteMesh.text = BBConfigManager.instance.stringForKey("iPadCombatTopNote").ToUpper();
		
		BBNotificationServer.instance.addObserver(gameObject, "BBEscButtonPressed");
		BBNotificationServer.instance.addObserver(gameObject, "BBMenuButtonPressed");
		
		reset();
		
		canPopupMenuNotice = false;
	}
	
	private void BBEscButtonPressed() {
		BBMenuButtonPressed();
	}
	/// <summary>
	/// Shows the notice for 2 seconds and blocks repeats until resetMenuPopup runs at the same
	/// delay.
	/// </summary>
	private void BBMenuButtonPressed() {
		if (!canPopupMenuNotice)
			return;
		
		canPopupMenuNotice = false;
		string popupContent = BBConfigManager.instance.stringForKey("android buttons disabled");
		BBPopupController.instance.popupNoButton(popupContent, gameObject, "nop", true, 2.0f);
		
		Invoke("resetMenuPopup", 2.0f);
	}
	
	private void resetMenuPopup() {
		canPopupMenuNotice = true;
	}
	
	public void setDiceColors(Color playerColor, Color enemyColor) {
		playerDiceColor = playerColor;
		enemyDiceColor = enemyColor;
	}
	
	/// <summary>
	/// Results are shown with index 0 as the second argument, in the colour last set by
	/// setDiceColors (white by default).
	/// </summary>
	public void setPlayerDiceResults(ArrayList results) {
		playerDiceResults.setResults(results, 0);
		playerDiceResults.setDiceColor(playerDiceColor);
	}
	
	public void setEnemyDiceResults(ArrayList results) {
		enemyDiceResults.setResults(results, 0);
		enemyDiceResults.setDiceColor(enemyDiceColor);
	}
	
	public void clearDice() {
		playerDiceResults.reset();
		enemyDiceResults.reset();
	}
	
	public void updateStats() {
		playerView.updateCombatStats();
		
		enemy1View.updateCombatStats();
		enemy2View.updateCombatStats();
		
		proxyView.updateCombatStats();
	}
	
	/// <summary>
	/// The camera's end position is captured only on the first slide-in. It is raised by 100 units
	/// when the player or the proxy is missing and there is no enemy2.
	/// </summary>
	public void slideIn() {
		if (saveCamPosition) {
			cameraEndSave = cameraAnimator.endPosition;
			saveCamPosition = false;
		}
		
		cameraAnimator.turnCameraOn();
		
		bool slideLow = false;
		
		if ((player==null)||(proxy==null)) {
			slideLow = true;
		}
		if (enemy2!=null) {
			slideLow = false;
		}
		
		if (slideLow) {
			Vector3 endPos = cameraEndSave;
			endPos.y += 100;
			cameraAnimator.endPosition = endPos;
		} else {
			cameraAnimator.endPosition = cameraEndSave;
		}
		
		cameraAnimator.gotoEnd(gameObject, "cameraDidFinishAnimatingIn");
	}
	
	public void slideOut() {
		cameraAnimator.gotoStart(gameObject, "cameraDidFinishAnimatingOut");
	}
	
	public void cameraDidFinishAnimatingIn() {
		canPopupMenuNotice = true;
	}
	
	/// <summary>
	/// Cancels any pending notice reset, so a closed sheet cannot re-enable the notice.
	/// </summary>
	public void cameraDidFinishAnimatingOut() {
		canPopupMenuNotice = false;
		CancelInvoke("resetMenuPopup");
		reset();
	}
	
	/// <summary>
	/// Children are activated before the "show" broadcast, so the message reaches them while they
	/// are active.
	/// </summary>
	public void showBase() {
		foreach (Transform child in transform) {
			child.gameObject.SetActiveRecursively(true);
		}
		noteMesh.text = BBConfigManager.instance.stringForKey("iPadCombatTopNote").ToUpper();
		
		gameObject.BroadcastMessage("show", SendMessageOptions.DontRequireReceiver);
		hideFitnessBonus();
		
		clearDice();
	}
	
	/// <summary>
	/// The "hide" broadcast and view placement happen before the children are deactivated.
	/// </summary>
	public void reset() {
		cameraAnimator.turnCameraOff();
		
		gameObject.BroadcastMessage("hide", SendMessageOptions.DontRequireReceiver);
		
		placeCombatantViews();
		noteMesh.text = String.Empty;
		
		foreach (Transform child in transform) {
			child.gameObject.SetActiveRecursively(false);
		}
		
		clearDice();
	}
	
	// FITNESS CHEATS
	public void showFitnessBonus(bool didPass) {
		if (didPass) {
			fitnessBonusSprite.setAtlasKey("plus");
		} else {
			fitnessBonusSprite.setAtlasKey("minus");
		}
		
		fitnessBonusSprite.show();
	}
	
	public void hideFitnessBonus() {
		fitnessBonusSprite.hide();
	}
	
	/// <summary>
	/// Each matching view starts its own movement coroutine.
	/// </summary>
	public void moveWindowTo(BBCombatant aCombatant) {
		if (aCombatant==player)
			StartCoroutine(moveWindowTo(playerView));
		if (aCombatant==proxy)
			StartCoroutine(moveWindowTo(proxyView));
		if (aCombatant==enemy1)
			StartCoroutine(moveWindowTo(enemy1View));
		if (aCombatant==enemy2)
			StartCoroutine(moveWindowTo(enemy2View));
	}
	
	public void setPlayerWinPower() {
		playerView.setBigPower();
		enemy1View.setSmallPower();
	}
	
	public void setEnemyWinPower() {
		playerView.setSmallPower();
		enemy1View.setBigPower();
	}
	
	public void resetPower() {
		playerView.resetPower();
		enemy1View.resetPower();
	}
	
	public void hideViewer() {
		viewerWindow.active = false;
	}
		
	/// <summary>
	/// Moves from the window's current position to the view's position plus viewerYOffset, keeping
	/// the window's depth. Each step waits 1/animFPS seconds, about 0.033 at 30. The last step's
	/// fraction can exceed 1, but Vector3.Lerp clamps it, so the window ends exactly at the target.
	/// </summary>
	private IEnumerator moveWindowTo(BBCombatantView aView) {
		Vector3 endPos = aView.transform.position;
		endPos.y += viewerYOffset;
		
		Vector3 startPos = viewerWindow.transform.position;
		endPos.z = startPos.z;
		
		float fStartTime = Time.time;
        float fLerpLength = viewerMovementDuration;
        
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		while(fCurrLerp <= 1.0f)
        {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			
            viewerWindow.transform.position = Vector3.Lerp(startPos, endPos, fCurrLerp);
			viewerWindow.SendMessage("updateMe", SendMessageOptions.DontRequireReceiver);
            
            yield return new WaitForSeconds(1.0f/animFPS);
        }
	}

	public void placeCombatantViews() {
		playerView.reset();
		
		enemy1View.reset();
		enemy2View.reset();
		
		proxyView.reset();
		
		playerView.combatant = player;
		enemy1View.combatant = enemy1;
		enemy2View.combatant = enemy2;
		proxyView.combatant = proxy;
		
		// With a proxy, the proxy takes the player's slot and the player moves to the proxy's
		// slot.
		if (proxy!=null) {
			proxyView.transform.position = positionPlayer;
			playerView.transform.position = positionProxy;
			moveWindowTo(proxy);
		} else {
			proxyView.transform.position = positionProxy;
			playerView.transform.position = positionPlayer;
			moveWindowTo(player);
		}
		
		BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
		updateStats();
	}
}
