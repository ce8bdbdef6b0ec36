/*
 * Drives a numeric counter label that handles either the bid amount or the loan count, with the
 * label's own text as the only state: it holds either the localized pass or bid word, or a plain
 * integer. Each public handler reads that text, compares it with the current player's figures from
 * the GameState singleton (available money, current minimum bid, loan cap), and writes the new
 * text back. Each handler also enables or disables the matching arrow and bid buttons, mostly only
 * for a player who is human and local. Start must run before the bid handlers, because they
 * compare the label against the words it caches.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameCounter :
MonoBehaviour
{
	/// <summary>
	/// Lower bound for the loan count: DecLoanNum never goes below it and disables the decrease
	/// arrow on reaching it.
	/// </summary>
	private const int minLoan = 0;
	
	/// <summary>
	/// GameObject.Find returns only active objects, so LoanCanvas must be active when Start runs,
	/// or this stays null and showMap/hideMap throw.
	/// </summary>
	private GameObject loanCanvas;

	/// <summary>
	/// Localized word shown instead of a number when the player passes; the handlers detect that
	/// state by exact string equality with it.
	/// </summary>
	private string passedValue;

	private string bidedValue;
	
	private void Start()
	{
		passedValue = Localization.Get("PassTxt");
		bidedValue = Localization.Get("BidTxt");
		loanCanvas = GameObject.Find("LoanCanvas");
	}

	/// <summary>
	/// Puts the label into the pass state. It does nothing only when the label already shows the
	/// pass word and the player can afford the minimum bid. With money 5 and minimum 8 it still
	/// runs: the bid button is enabled, decrease is disabled and increase is left as it was.
	/// </summary>
	public void passValue()
	{
		GameState gameState = GameStateSingleton.getInstance();

		if (transform.GetComponent<UILabel>().text != passedValue ||
				   gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney() < gameState.currentBidMinimumLevel)
		{
			GameObject.Find("BidCanvas/BidBtn").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
			GameObject.Find("BidCanvas/DecreaseArrow").GetComponent<UIButton>().isEnabled = false;

			if (gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney() >= gameState.currentBidMinimumLevel){
				GameObject.Find("BidCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
			}
			transform.GetComponent<UILabel>().text = passedValue;
		}
	}

	/// <summary>
	/// Jumps from any state to the minimum bid, but only if the player can afford it; otherwise the
	/// label is left unchanged.
	/// </summary>
	public void bidValue()
	{
		GameState gameState = GameStateSingleton.getInstance();

		if (gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney() >= gameState.currentBidMinimumLevel)
		{
			transform.GetComponent<UILabel>().text = gameState.currentBidMinimumLevel.ToString();

			if (gameState.currentBidMinimumLevel == gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
			{
				GameObject.Find("BidCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	/// <summary>
	/// The label must hold an integer here, because int.Parse throws on the pass or bid word. With
	/// a cap of 3 and a label of 2, the count becomes 3, the increase arrow is disabled and CoinTxt
	/// shows 3 × loanMoney.
	/// </summary>
	public void IncLoanNum()
	{
		GameState gameState = GameStateSingleton.getInstance();
		int loans = int.Parse(transform.GetComponent<UILabel>().text);
		if(loans < gameState.maxCapitalToBuy(gameState.currentPlayer))
		{
			loans++;
			if(loans == gameState.maxCapitalToBuy(gameState.currentPlayer))
			{
				GameObject.Find("LoanCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = false;
			}
			GameObject.Find ("LoanCanvas/DecreaseArrow").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
		}
		
		// The coin total is rewritten even when the count was already at the cap and did not
		// change.
		GameObject.Find("CoinTxt").GetComponent<UILabel>().text = (loans*GameState.loanMoney).ToString ();
		transform.GetComponent<UILabel>().text = loans.ToString ();
	}

	/// <summary>
	/// Handles three label states: the pass word, the bid word, or a number. From either word it
	/// moves to the minimum bid; a number goes up by one.
	/// </summary>
	public void IncBidNum()
	{
		GameState gameState = GameStateSingleton.getInstance();

		GameObject.Find("BidCanvas/BidBtn").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;

		if (transform.GetComponent<UILabel>().text == passedValue)
		{
			bidValue();
		}
		else if(transform.GetComponent<UILabel>().text == bidedValue){

			if (gameState.currentBidMinimumLevel <= gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
			{
				transform.GetComponent<UILabel>().text = gameState.currentBidMinimumLevel.ToString();

				if (gameState.currentBidMinimumLevel == gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
				{
					GameObject.Find("BidCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = false;
				}
			}
		}
		else
		{
			int bid = 0;
			// Any other non-numeric text falls back to the lower of the minimum bid and the
			// player's money.
			bool parseSucces = int.TryParse(transform.GetComponent<UILabel>().text, out bid);

			if (parseSucces)
			{
				// Example: money 12, minimum 8, label 11 → 12; increase is then disabled (12 ≥ 12)
				// and decrease enabled (12 > 8).
				if (bid < gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
				{
					bid++;
				}
			}
			else
			{
				bid = Mathf.Min(gameState.currentBidMinimumLevel, gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney());
			}

			if (bid >= gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
			{
				GameObject.Find("BidCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = false;
			}
			if (bid > gameState.currentBidMinimumLevel)
			{
				GameObject.Find("BidCanvas/DecreaseArrow").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
			}

			transform.GetComponent<UILabel>().text = bid.ToString();
		}
	}

	/// <summary>
	/// The increase arrow is re-enabled first, since lowering the bid always frees room above it.
	/// In the numeric branch the bid stops at the minimum: label 9, minimum 8 → 8, and decrease is
	/// disabled.
	/// </summary>
	public void DecBidNum()
	{
		GameState gameState = GameStateSingleton.getInstance();

		GameObject.Find("BidCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
		
		if (transform.GetComponent<UILabel>().text == passedValue)
		{
			bidValue();
		}
		else if(transform.GetComponent<UILabel>().text == bidedValue)
		{
			if (gameState.currentBidMinimumLevel <= gameState.playersOrderInfo[gameState.currentPlayer].avalibleMoney())
			{
				transform.GetComponent<UILabel>().text = gameState.currentBidMinimumLevel.ToString();
			}
		}
		else
		{
			string value = transform.GetComponent<UILabel>().text;
			if (value.Equals(passedValue))
				return;

			// Throws if the label holds neither word nor an integer.
			int bid = int.Parse(value);
			
			if(bid > gameState.currentBidMinimumLevel)
			{
				bid--;
			}
			
			if(bid == gameState.currentBidMinimumLevel)
			{
				GameObject.Find("BidCanvas/DecreaseArrow").GetComponent<UIButton>().isEnabled = false;
			}
			
			transform.GetComponent<UILabel>().text = bid.ToString();
		}
	}
	
	/// <summary>
	/// Mirror of IncLoanNum: label 1 → 0 disables decrease, re-enables increase and sets CoinTxt to
	/// 0.
	/// </summary>
	public void DecLoanNum()
	{
		GameState gameState = GameStateSingleton.getInstance();
		int loans = int.Parse(transform.GetComponent<UILabel>().text);
		
		if(loans > minLoan)
		{
			loans--;
			if(loans == minLoan)
			{
				GameObject.Find("LoanCanvas/DecreaseArrow").GetComponent<UIButton>().isEnabled = false;
			}
			GameObject.Find ("LoanCanvas/IncreaseArrow").GetComponent<UIButton>().isEnabled = gameState.playersOrderInfo[gameState.currentPlayer].IsHumanAndLocal;
		}
		
		GameObject.Find("CoinTxt").GetComponent<UILabel>().text = (loans*GameState.loanMoney).ToString ();
		transform.GetComponent<UILabel>().text = loans.ToString ();
	}

	/// <summary>
	/// Hides the loan canvas; hideMap shows it again.
	/// </summary>
	public void showMap()
	{
		loanCanvas.gameObject.SetActive(false);
	}

	public void hideMap()
	{
		loanCanvas.gameObject.SetActive(true);
	}
}
