/*
 * Forwards add and remove clicks to SelectPlayerListItems on PlayerList, passing null to addPlayer
 * and -1 to removePlayer.
 */
using UnityEngine;

public class PlayerListAddRemove : MonoBehaviour
{
	
	
	public void add(){
            GameObject.Find("PlayerList").GetComponent<SelectPlayerListItems>().addPlayer(null);
	}
	
	
	public void remove(){
            GameObject.Find("PlayerList").GetComponent<SelectPlayerListItems>().removePlayer(-1);
	}
}
