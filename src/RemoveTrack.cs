/*
 * Discards the track piece held by TrackController and restores the drag and turn UI. removeTrack
 * always clears the current track and the drag flags, and enables FinishTurn only when the current
 * player is human and local. removeTrackInHand acts only when the current piece's RotateRails
 * reports it as handled.
 */
using UnityEngine;

public class RemoveTrack : MonoBehaviour
{
	
	
	
	public void removeTrack(){					
		if(TrackController.getCurrentTrack() != null){				
			Destroy(TrackController.getCurrentTrack());
		}
		
		GameState state = GameStateSingleton.getInstance();
		
		TrackController.setCurrentTrack(null);
		
		UIDragDropItem.disabled = false;		
		
		GamePlay.onGui = false;
	
		UIDragDropItem.itemActive = false;
		
		GameObject.Find("FinishTurn").GetComponent<UIButton>().isEnabled = state.playersOrderInfo[state.currentPlayer].IsHumanAndLocal;
	}
	
	
	public void removeTrackInHand(){
		if(TrackController.getCurrentTrack().GetComponent<RotateRails>().handled){
			Destroy(TrackController.getCurrentTrack());
			TrackController.setCurrentTrack(null);
			UIDragDropItem.disabled = false;
			CamerRoll.active = false;				
		}
		
	}		
}
