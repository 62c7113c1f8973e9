/*
 * Holds a start callback and invokes it from readyGoEvent only when one is set; the other methods
 * play count and go sounds and start the looping intro music.
 */
using UnityEngine;

public class ReadyGo : MonoBehaviour {
	System.Action gameStartEvent;
	void Start () {
	
	}
	
	void Update () {
	
	}
	public  void setGameStartEvent(System.Action action){
		this.gameStartEvent = action;
	}
	public void readyGoEvent(){
		if(gameStartEvent != null){
			gameStartEvent();
		}
	}

	public void playSE_Count(){
		Sound.playSE ("Sounds/SE_Chick");
	}
	public void playSE_Go(){
		Sound.playSE ("Sounds/SE_Chicken");
		Sound.playBGM ("Sounds/BGM_HiyokoDashIntro",true);
	}
}
