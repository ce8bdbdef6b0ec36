/*
 * Button handlers that set the Setloan pointType flag on confirmBtn, true for victory points and
 * false for the income track, then call confirmState.
 */
using UnityEngine;

public class UpdatePoints : MonoBehaviour {

    public GameObject confirmBtn;

    public void updateVictoryPoints() {

        confirmBtn.GetComponent<Setloan>().pointType = true;
        confirmBtn.GetComponent<Setloan>().confirmState();

    }

    public void updateIncomeTrack() {

        confirmBtn.GetComponent<Setloan>().pointType = false;
        confirmBtn.GetComponent<Setloan>().confirmState();

    }
}
