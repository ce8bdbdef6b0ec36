/*
 * Plays the turns of AI players and of remote multiplayer players by firing the same UI button
 * delegates that a local player's touches would fire, so the usual UI handlers apply each move.
 * makeMove reads the speed slider, then starts a coroutine that picks one phase coroutine: loan,
 * bid, action tile, track building, goods delivery, or the income-or-victory-points choice. In
 * multiplayer, handlers subscribed in Start queue each remote decision in paired lists keyed by
 * player number. The phase coroutines poll those lists until the current player's entry arrives
 * and then remove it. Logged moves in gameState.notLoadedMoves are first turned into the same
 * queued entries, so replays take the multiplayer path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;

public class AIHelp : MonoBehaviour
{
	/// <summary>
	/// Prefab that shows the goods being added to a city. Its children AddGoods0 to AddGoods2 take
	/// their sprites from the chosen supply slot in addGoodsToCityCorountine.
	/// </summary>
	public GameObject addGoods;
	/// <summary>
	/// Prefab placed just left of a city after a city-growth move.
	/// </summary>
	public GameObject growthMarker;
	/// <summary>
	/// The alpha of this canvas's UIWidget decides what the goods phase does. Anything other than 1
	/// allows a delivery; any nonzero alpha outside that case leads to the income-or-VP choice.
	/// </summary>
	public GameObject ITVPCanvas;
	public GameObject confirmBtn;
	/// <summary>
	/// Pause after each simulated button click. makeMove sets it from the speed slider, from 0.05 s
	/// to 0.5 s.
	/// </summary>
	private float waitTime;
	private float deltaTime;
	/// <summary>
	/// Gap between a button's onPress and its onRelease/onClick, which imitates a short touch.
	/// </summary>
	private float pressTime = 0.1f;
	/// <summary>
	/// Pause between repeated arrow clicks on the loan and bid counters. Scaled from the slider
	/// like waitTime.
	/// </summary>
	private float clickWait = 0.1f;
	/// <summary>
	/// Alpha added every 0.1 s while a new rail tile fades in. Slider 0 gives 0.3, which is opaque
	/// after four steps; slider 1 gives 0.05, which takes about twenty steps.
	/// </summary>
	private float alphaTrans;
	private float moveSpeed = 30f;
	private bool cont;
	private bool locked;
	/// <summary>
	/// Camera controller. moveGoodsCorountine and buildPhaseCoroutine assign it, and the track,
	/// city and goods sub-coroutines use it, so those must run after that assignment.
	/// </summary>
	private CamerRoll camRoll;
	/// <summary>
	/// Keeps aiWaitingAnimation's loop alive while the worker thread computes the AI build moves.
	/// </summary>
	private bool shouldAnimate;
	private BuildPhaseMove buildPhaseMove;
	/// <summary>
	/// Build moves to play out: taken from the remote queue or produced by the worker thread. Reset
	/// to null once they have been played.
	/// </summary>
	private List<InfoMove> buildPhaseMoves;
	/// <summary>
	/// Set on the main thread before the worker starts and cleared by the worker;
	/// buildPhaseCoroutine polls it every 0.1 s.
	/// </summary>
	private bool _buildInfoPending = false;

	/// <summary>
	/// Each pair of lists is a queue of remote decisions: entry i of the player-number list belongs
	/// to entry i of the value list. Handlers append to both lists, and the coroutines remove the
	/// same index from both, so the pairs stay aligned.
	/// </summary>
	List<int> bidPlayerNumbers = new List<int>();
	List<int> bidValues = new List<int>();
	List<int> actionTypePlayerNumbers = new List<int>();
	List<GameState.ActionKeyType> actionTypes = new List<GameState.ActionKeyType>();
	List<int> buildMovePlayerNumbers = new List<int>();
	List<List<InfoMove>> buildInfoMoves = new List<List<InfoMove>>();
	List<int> moveGoodsPlayerNumbers = new List<int>();
	List<InfoMove> moveGoodsInfoMoves = new List<InfoMove>();
	List<int> chooseITVPPlayerNumbers = new List<int>();
	List<bool> playerChoseVPs = new List<bool>();
	List<int> loanPlayerNumbers = new List<int>();
	List<int> loanLevels = new List<int>();
	List<int> bankruptPlayerNumbers = new List<int>();
	/// <summary>
	/// Set to true once a decision is known and the simulated clicks or animations begin. Set back
	/// to false when they end.
	/// </summary>
	public bool IsMoveProceeding{
		get;
		private set;
	}

	/// <summary>
	/// Subscribes only in multiplayer games; OnDestroy removes the same handlers under the same
	/// condition.
	/// </summary>
	void Start()
	{
		GameState gameState = GameStateSingleton.getInstance();

		if (gameState.IsMultiplayerGame)
		{
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerTookLoan += OnOtherPlayerTookLoan;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerBid += OnOtherPlayerBid;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerChooseActionTile += OnOtherPlayerChooseActionTile;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerMadeBuildMove += OnOtherPlayerMadeBuildMove;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerMovedGoods += OnOtherPlayerMovedGoods;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerChoseIncomeOrVictoryPoints += OnOtherPlayerChoseIncomeOrVictoryPoints;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerSurrender += OnOtherPlayerSurrender;
		}

		IsMoveProceeding = false;
	}

	/// <summary>
	/// Each handler only appends to its pair of lists. Because the coroutines search by player
	/// number, decisions from several players can wait in the queues at once, and each player's
	/// entries are taken in the order they arrived.
	/// </summary>
	private void OnOtherPlayerTookLoan(object sender, int playerNumber, int loanLevel)
	{
		loanLevels.Add (loanLevel);
		loanPlayerNumbers.Add (playerNumber);
	}

	private void OnOtherPlayerBid(object sender, int playerNumber, int bidValue)
	{
		bidValues.Add (bidValue);
		bidPlayerNumbers.Add (playerNumber);
	}

	private void OnOtherPlayerChooseActionTile(object sender, int playerNumber, GameState.ActionKeyType actionType)
	{
		actionTypes.Add (actionType);
		actionTypePlayerNumbers.Add (playerNumber);
	}

	private void OnOtherPlayerMadeBuildMove(object sender, int playerNumber, List<InfoMove> buildInfoMoves)
	{
		this.buildInfoMoves.Add (buildInfoMoves);
		buildMovePlayerNumbers.Add (playerNumber);
	}

	private void OnOtherPlayerMovedGoods(object sender, int playerNumber, InfoMove moveGoodsInfoMove)
	{
		moveGoodsInfoMoves.Add (moveGoodsInfoMove);
		moveGoodsPlayerNumbers.Add (playerNumber);
	}

	private void OnOtherPlayerChoseIncomeOrVictoryPoints(object sender, int playerNumber, bool playerChoseVP)
	{
		playerChoseVPs.Add (playerChoseVP);
		chooseITVPPlayerNumbers.Add (playerNumber);
	}

	/// <summary>
	/// The argument is an index into playersOrderInfo, not a player number; indexes out of range
	/// are ignored. The name is read before BankruptPlayer runs and is handed to
	/// GamePlay.PlayerSurrendered, which runs as a coroutine on this object.
	/// </summary>
	private void OnOtherPlayerSurrender(object sender, int playersOrderInfoIndex)
	{
		var gameState = GameStateSingleton.getInstance();

		if ((playersOrderInfoIndex >= 0) && (playersOrderInfoIndex < gameState.playersOrderInfo.Length))
		{
			var playerName = gameState.playersOrderInfo[playersOrderInfoIndex].name;
			gameState.BankruptPlayer(playersOrderInfoIndex);
			var gamePlay = Camera.main.GetComponent<GamePlay>();
			StartCoroutine(gamePlay.PlayerSurrendered(playerName));
		}
	}

	public void makeMove ()
	{
		// Speed slider mapping: a value of 0 gives alphaTrans 0.3, waitTime and clickWait 0.05 s,
		// and moveSpeed 50. A value of 1 gives 0.05, 0.5 s and 10. PlayerPrefs.GetFloat returns 0
		// when the key is missing, so the fastest settings apply.
		alphaTrans = 0.3f + (-0.25f)*PlayerPrefs.GetFloat("SliderValue");
		waitTime = ((PlayerPrefs.GetFloat("SliderValue"))+0.1f);
		deltaTime = PlayerPrefs.GetFloat("SliderValue")*10f;
		waitTime = 0.05f+0.45f*PlayerPrefs.GetFloat("SliderValue");
		clickWait = 0.05f+0.45f*PlayerPrefs.GetFloat("SliderValue");
		moveSpeed = 50f+(-40f)*PlayerPrefs.GetFloat("SliderValue");

		GameState gameState = GameStateSingleton.getInstance();
		// True means the move is waited for from the network queues. In a multiplayer test game, a
		// local current player is played by the AI instead.
		bool multiplayer = gameState.IsMultiplayerGame

			&& !(gameState.IsMultiplayerTest && gameState.playersOrderInfo[gameState.currentPlayer].isLocal);

		StartCoroutine(makeMove(multiplayer));
	}
		
	//Backward compatibility with old saves and new replay format
	bool transformNotLoadedMovesFromLog(GameState gameState)
	{
		// Takes at most one logged move per call. Leading end-phase markers are dropped. A
		// bankrupt record is applied at once. The next record is queued as if the current player
		// had sent it over the network. Returns true only when a move was queued; the caller then
		// turns saveToLog off so the replayed move is not logged a second time.
		bool replay = false;

		if ((gameState.notLoadedMoves != null) && (gameState.notLoadedMoves.Count > 0))
		{
			while (gameState.notLoadedMoves.Count > 0 && (gameState.notLoadedMoves[0].mooveType == InfoMove.MooveType.EndPhase
				|| gameState.notLoadedMoves[0].mooveType == InfoMove.MooveType.EndPhaseBuild
				|| gameState.notLoadedMoves[0].mooveType == InfoMove.MooveType.EndPhaseMoveGoods))
			{
				gameState.notLoadedMoves.RemoveAt(0);
			}

			if (gameState.notLoadedMoves.Count > 0)
			{
				if (gameState.notLoadedMoves[0].mooveType == InfoMove.MooveType.Bankrupt)
				{
					// Logging is off while the surrender is applied and turned back on afterwards,
					// so a replayed bankruptcy is not written to the log again. val holds the
					// playersOrderInfo index.
					gameState.saveToLog = false;
					OnOtherPlayerSurrender(this, gameState.notLoadedMoves[0].val);
					gameState.notLoadedMoves.RemoveAt(0);
					gameState.saveToLog = true;
				}

				if (gameState.notLoadedMoves.Count > 0)
				{
					replay = true;

					var mooveToMake = gameState.notLoadedMoves[0];
					gameState.notLoadedMoves.RemoveAt(0);
					// Queued entries are credited to the current player, so logged moves must
					// appear in turn order for the polling coroutines to find them.
					var playerNumber = gameState.playersOrderInfo[gameState.currentPlayer].playerNumber;

					switch (mooveToMake.mooveType)
					{
						case InfoMove.MooveType.Buy:
							// For a loan record, val is the loan level.
							OnOtherPlayerTookLoan(this, playerNumber, mooveToMake.val);
							break;

						case InfoMove.MooveType.Bid:
							OnOtherPlayerBid(this, playerNumber, mooveToMake.val);
							break;

						case InfoMove.MooveType.SelectAction:
							// For an action record, val holds the ActionKeyType as an integer.
							OnOtherPlayerChooseActionTile(this, playerNumber, 
								(GameState.ActionKeyType)mooveToMake.val);
							break;

						case InfoMove.MooveType.Build:
						case InfoMove.MooveType.BuildCityGrowth:
						case InfoMove.MooveType.BuildUrbanization:
						case InfoMove.MooveType.EndTurnBuild:
						case InfoMove.MooveType.BuildBaronsToken:
							// Gathers consecutive build-type records into one list. It stops after
							// an EndTurnBuild or before the first record of another type, which
							// stays in notLoadedMoves. Example: [Build, BuildCityGrowth,
							// EndTurnBuild, Bid] becomes a list of three, and Bid remains for a
							// later call.
							var moves = new List<InfoMove>();

							while (mooveToMake != null)
							{
								moves.Add(mooveToMake);
								if (mooveToMake.mooveType == InfoMove.MooveType.EndTurnBuild)
								{
									break;
								}

								mooveToMake = null;

								if (gameState.notLoadedMoves.Count > 0)
								{
									mooveToMake = gameState.notLoadedMoves[0];
									if (((mooveToMake.mooveType == InfoMove.MooveType.Build)
										|| (mooveToMake.mooveType == InfoMove.MooveType.BuildCityGrowth)
										|| (mooveToMake.mooveType == InfoMove.MooveType.BuildBaronsToken)
										|| (mooveToMake.mooveType == InfoMove.MooveType.BuildUrbanization)
										|| (mooveToMake.mooveType == InfoMove.MooveType.EndTurnBuild)))
									{
										gameState.notLoadedMoves.RemoveAt(0);
									}
									else
									{
										mooveToMake = null;
									}
								}
							}

							OnOtherPlayerMadeBuildMove(this, playerNumber, moves);
							break;

						case InfoMove.MooveType.MooveGoods:
						case InfoMove.MooveType.EndTurnMove:
							OnOtherPlayerMovedGoods(this, playerNumber, mooveToMake);
							// A delivery followed by an EndTurnMove record drops that EndTurnMove,
							// so only the delivery is queued.
							if (mooveToMake.mooveType == InfoMove.MooveType.MooveGoods && gameState.notLoadedMoves.Count > 0 &&
							    gameState.notLoadedMoves[0].mooveType == InfoMove.MooveType.EndTurnMove)
							{
								gameState.notLoadedMoves.RemoveAt(0);
							}
							break;

						case InfoMove.MooveType.VPOrIncome:
							// Unlike the other cases, the player comes from specialVal1, used as a
							// playersOrderInfo index, rather than from the current player.
							OnOtherPlayerChoseIncomeOrVictoryPoints(this, 
								gameState.playersOrderInfo[mooveToMake.specialVal1].playerNumber, mooveToMake.specialBool);
							break;
					}
				}
			}
		}

		return replay;
	}

	IEnumerator makeMove (bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		// The pause comes before the log is read, so replayed moves are paced like live ones.
		yield return new WaitForSeconds (waitTime);
		// While a logged move is being replayed, saveToLog stays false until the phase coroutine
		// has finished.
		gameState.saveToLog = !transformNotLoadedMovesFromLog(gameState);

		if (gameState.gamePhase == GameState.GamePhase.PlayerOrder)
		{
			yield return StartCoroutine(buyCapitalCoroutine(multiplayer));
		}
		else if (gameState.gamePhase == GameState.GamePhase.Bid)
		{
			yield return StartCoroutine(bidCoroutine(multiplayer));
		}
		else if (gameState.gamePhase == GameState.GamePhase.SelectActionTiles)
		{
			yield return StartCoroutine(actionCardCoroutine(multiplayer));
		}
		else if (gameState.gamePhase == GameState.GamePhase.BuildTrack)
		{
			yield return StartCoroutine(buildPhaseCoroutine(multiplayer));
		}
		else if ((gameState.gamePhase == GameState.GamePhase.MoveGoods) &&
				 (ITVPCanvas.GetComponent<UIWidget>().alpha != 1))
		{
			yield return StartCoroutine(moveGoodsCorountine(multiplayer));
		}
		else if (ITVPCanvas.GetComponent<UIWidget>().alpha != 0)
		{
			yield return StartCoroutine(selectPoints(multiplayer));
		}

		gameState.saveToLog = true;
	}

	IEnumerator showWindowIfNeeded()
	{
		// Calls toggleMap once per frame until the window is no longer minimized. It then calls
		// toggleMap once more and waits 0.7 s before the clicks start.
		if (ShowMap.ShowMapInstance.IsWindowMinimized)
		{
			while (ShowMap.ShowMapInstance.IsWindowMinimized)
			{
				ShowMap.ShowMapInstance.toggleMap();
				yield return new WaitForEndOfFrame();
			}

			ShowMap.ShowMapInstance.toggleMap();
			yield return new WaitForSeconds(0.7f);
		}
	}


	/// <summary>
	/// Waits waitTime plus 5 s and clicks the FinishTurn2 button under TurnOver. When second is
	/// true, it waits waitTime plus 2.5 s more and clicks the same button under TurnOver2.
	/// </summary>
	public IEnumerator validateTurnCanvas (bool second)
	{
		yield return new WaitForSeconds (waitTime + 5f);
		EventDelegate.Execute (GameObject.Find ("TurnOver/FinishTurn2").GetComponent<UIEventTrigger> ().onPress);
		yield return new WaitForSeconds(pressTime);
		EventDelegate.Execute (GameObject.Find ("TurnOver/FinishTurn2").GetComponent<UIEventTrigger> ().onRelease);
		EventDelegate.Execute (GameObject.Find ("TurnOver/FinishTurn2").GetComponent<UIButton> ().onClick);
		yield return new WaitForSeconds (waitTime);
		if(second) {
			yield return new WaitForSeconds (waitTime + 2.5f);
			EventDelegate.Execute (GameObject.Find ("TurnOver2/FinishTurn2").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("TurnOver2/FinishTurn2").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("TurnOver2/FinishTurn2").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
	}
	IEnumerator selectPoints(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		// Earned points for the current turn entry are read before any waiting and are used only
		// by the AI branch.
		PlayerAndErnedPoints playerAndErnedPoints = FinishTurn.playerAndErnedPointsList[Setloan.currentPlayer];
		yield return new WaitForSeconds (waitTime + 0.2f);
		bool increaceVP;
		if (multiplayer)
		{
			var indexInList = -1;

			// Polls without a time limit until an entry for the current player appears. It yields
			// one service interval on every pass, including the pass that finds the entry.
			while (indexInList == -1)
			{
				for (int i = 0; i < chooseITVPPlayerNumbers.Count; i++)
				{
					if (chooseITVPPlayerNumbers[i] == gameState.playersOrderInfo[gameState.currentPlayer].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			increaceVP = playerChoseVPs[indexInList];
			chooseITVPPlayerNumbers.RemoveAt(indexInList);
			playerChoseVPs.RemoveAt(indexInList);
		}
		else
		{
			increaceVP = gameState.ai_increaseVictoryPoints(playerAndErnedPoints.ernedPoints,
															playerAndErnedPoints.playerNumber);
		}

		IsMoveProceeding = true;
		yield return StartCoroutine(showWindowIfNeeded());

		// True clicks VPBtn, which takes victory points; false clicks ITBtn, which takes income.
		if (increaceVP)
		{
			EventDelegate.Execute (GameObject.Find ("VPBtn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("VPBtn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("VPBtn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		else
		{
			EventDelegate.Execute (GameObject.Find ("ITBtn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("ITBtn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("ITBtn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		IsMoveProceeding = false;
	}


	IEnumerator moveGoodsCorountine(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		bool goodReachedDestination = false;
		bool coRoutineStarted = false;
		// Income level is read from playersOrderInfo at the current player's index.
		int currentIncomeTrack = gameState.playersOrderInfo [gameState.currentPlayer].incomeLevel;
		bool upgradeLocomotive = false;
		PathForMoveGoods pathForMoveGoods;

		if (multiplayer)
		{
			var indexInList = -1;

			while (indexInList == -1)
			{
				for (int i = 0; i < moveGoodsPlayerNumbers.Count; i++)
				{
					if (moveGoodsPlayerNumbers[i] == gameState.playersOrderInfo[gameState.currentPlayer].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			var moveGoodsInfoMove = moveGoodsInfoMoves[indexInList];
			moveGoodsPlayerNumbers.RemoveAt(indexInList);
			moveGoodsInfoMoves.RemoveAt(indexInList);

			// A remote delivery is rebuilt in gameState: the good is selected from x, y and val,
			// then the path is extended one direction at a time. specialBool marks a locomotive
			// upgrade instead of a delivery.
			if (moveGoodsInfoMove.mooveType == InfoMove.MooveType.MooveGoods)
			{
				if (moveGoodsInfoMove.specialBool)
				{
					upgradeLocomotive = true;
				}
				else
				{
					gameState.moveGoodes_selectGoodToMove(moveGoodsInfoMove.x, moveGoodsInfoMove.y, moveGoodsInfoMove.val);
					for (int i = 0; i < moveGoodsInfoMove.directions.Count; i++)
					{
						gameState.moveGoodes_addDirectionToCurrentPath(moveGoodsInfoMove.directions[i]);
					}
				}
			}

			else if (moveGoodsInfoMove.mooveType == InfoMove.MooveType.EndTurnMove)
			{
			}

			// For an EndTurnMove record nothing is selected, so currentPath is taken as it stands.
			// A path with at most one vertex ends the turn in the branch below.
			pathForMoveGoods = gameState.currentPath;
		}
		else
		{
			pathForMoveGoods = gameState.ai_moveGoods();
			upgradeLocomotive = pathForMoveGoods.upgradeLocomotive;
		}

		IsMoveProceeding = true;

		if (upgradeLocomotive)
		{
			EventDelegate.Execute (GameObject.Find ("UpgradeLoco").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("UpgradeLoco").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("UpgradeLoco").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		else if (pathForMoveGoods == null || pathForMoveGoods.vertexes.Count <= 1)
		{
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
			EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIEventTrigger>().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIEventTrigger>().onRelease);
			EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIButton>().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		else
		{
			List<ConnectionsGraphVertex> vertexes = pathForMoveGoods.vertexes;

			var listOfRDC = pathForMoveGoods.getRailDirectionControllersList(gameState);
			bool isLegal = ((vertexes != null) && (vertexes.Count > 1));

			if (isLegal)
			{
				// Stores the camera's current orthographic size in GoodsPlaceOnClick.lerpZoomOut
				// before the camera moves.
				GoodsPlaceOnClick.lerpZoomOut = Camera.main.orthographicSize;
				camRoll = Camera.main.GetComponent<CamerRoll> ();
				if (Camera.main.GetComponent<AudioPlaySource> ().isEffects ()) {
					GameObject.Find ("UI Root").GetComponent<AudioSource> ().clip = Resources.Load ("Sound/warehouse box") as AudioClip;
					GameObject.Find ("UI Root").GetComponent<AudioSource> ().Play ();
				}
				// The start vertex gives the town and its coordinates; together with goodInd they
				// pick the good's sprite from InitGoods.goodsState.
				int id = vertexes [0].hex.townID;
				int x = vertexes [0].hex.indX;
				int y = vertexes [0].hex.indY;
				int index = pathForMoveGoods.goodInd;
				float elapsedTime = 0.0f;
				// The camera target uses z -10, while the rail and city coroutines use 0 and 10.
				Vector3 newPosition = new Vector3 (VectorMap.points [x, y, 0], VectorMap.points [x, y, 1], -10f);
				StartCoroutine (camRoll.moveCameraToNewPosition (newPosition));
				yield return new WaitWhile (() => camRoll.CameraIsMoving);
				yield return new WaitForSeconds (waitTime);
				GameObject goods = InitGoods.goodsState [id] [index].getSprite ();
				GoodsController.activateGood (goods);
				GoodsSelected goodsSelected = goods.GetComponent<GoodsSelected> ();
				// setMovement takes the row (y) before the column (x), the reverse of the order
				// used for VectorMap.points.
				GoodsSelected.setMovement (y, x, index, goods.transform);
				yield return new WaitForSeconds (waitTime);
				if (Camera.main.GetComponent<AudioPlaySource> ().isEffects ()) {
					GameObject.Find ("MapCanvas").GetComponent<AudioSource> ().Play ();
				}

				List<int> directions = pathForMoveGoods.directions;
				goods.GetComponent<Canvas>().sortingOrder = 10;
				// animatingAi is set before the path animation starts, and the loop waits frame by
				// frame until it is cleared.
				GoodsSelected.animatingAi = true;
				goodsSelected.moveCurrentPathAi(directions, listOfRDC);
				while (GoodsSelected.animatingAi) { 
					yield return new WaitForEndOfFrame(); 
				}
				GoodsController.resetGood ();
				GoodsSelected.deactivateGoods (goods.transform);
				yield return new WaitForSeconds (waitTime);
				// The game state changes only after the animation. An illegal result in a remote
				// move is treated as a disconnect and ends the coroutine; in other cases the code
				// carries on.
				ErrorBuildTrack error = gameState.moveGoods (gameState.currentPlayer, pathForMoveGoods);
				if (!error.isLegal) {
					if (multiplayer)
					{
						Camera.main.GetComponent<GamePlay>().OnUserDisconnected(this);
						yield break;
					}
				}
				goodReachedDestination = true;
				GoodsPlaceOnClick.removeRefAi (goods, id);
				Destroy (goods);
				GoodsController.resetGood ();
				// A local player in a multiplayer game, played here by the AI, builds its InfoMove
				// from currentPath before finishMoveSupplies runs, and then sends the move to the
				// other players.
				if (gameState.IsMultiplayerGame && gameState.playersOrderInfo[gameState.currentPlayer].isLocal)
				{
					InfoMove infoMove = new InfoMove(InfoMove.MooveType.MooveGoods, gameState.
						currentPath.goodInd, gameState.currentPath.
						vertexes [0].hex.indX, gameState.currentPath.vertexes [0].hex.indY);
					infoMove.specialBool = false;
					infoMove.directions = gameState.currentPath.directions;
					gameState.finishMoveSupplies (gameState.currentPlayer);

					MultiplayerHelper.MultiplayerHelperInstance.MoveGoods(infoMove);
				}
				else
				{
					error = gameState.finishMoveSupplies (gameState.currentPlayer);

					if (!error.isLegal)
					{
						if (multiplayer)
						{
							Camera.main.GetComponent<GamePlay>().OnUserDisconnected(this);
							yield break;
						}
					}
				}
				// Clears the path selection so the next delivery starts from an empty path.
				gameState.moveGoodes_startAgain ();
				GoodsSelected.newTown = false;

				Camera.main.GetComponent<GamePlay>().ShowITVP();
				yield return new WaitForSeconds (waitTime);

				if (Camera.main.GetComponent<AudioPlaySource> ().isEffects ()) {
					GameObject.Find ("MapCanvas").GetComponent<AudioSource> ().Pause ();
				}
				// IsMoveProceeding is cleared here, and coRoutineStarted stops the code below from
				// clearing it again. A delivery leads straight to the income/VP choice, so the log
				// is checked once more for a queued choice before selectPoints runs.
				IsMoveProceeding = false;
				coRoutineStarted = true;
				gameState.saveToLog = !transformNotLoadedMovesFromLog(gameState);
				yield return StartCoroutine(selectPoints(multiplayer));

			} else {
				EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onPress);
				yield return new WaitForSeconds(pressTime);
				EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onRelease);
				EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIButton> ().onClick);
				yield return new WaitForSeconds (waitTime);
				EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIEventTrigger> ().onPress);
				yield return new WaitForSeconds(pressTime);
				EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIEventTrigger> ().onRelease);
				EventDelegate.Execute (GameObject.Find ("FinishMove/YesBtn").GetComponent<UIButton> ().onClick);
				yield return new WaitForSeconds (waitTime);
			}
		}

		if (!coRoutineStarted)
		{
			IsMoveProceeding = false;
		}

		// While the player still has goods left to move, the UpgradeLoco button is made active
		// again and its state is refreshed.
		if (gameState.unMovedGoogsPlayerLeft != 0)
		{
			GameObject upgradeButton = GameObject.Find ("UpgradeLoco");
			if (upgradeButton != null)
			{
				UIButton upgradeButtonButton = upgradeButton.GetComponent<UIButton>();
				upgradeButtonButton.gameObject.SetActive(true);
				Camera.main.GetComponent<GamePlay>().RefreshUpgradeLocomotiveButtonState();
			}
		}
		goodReachedDestination = false;
	}

	void OnDestroy()
	{
		// Handlers are removed only while the helper instance is still active.
		if (GameStateSingleton.getInstance().IsMultiplayerGame &&
			    MultiplayerHelper.IsMultiplayerHelperInstanceActive)
		{
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerTookLoan -= OnOtherPlayerTookLoan;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerBid -= OnOtherPlayerBid;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerChooseActionTile -= OnOtherPlayerChooseActionTile;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerMadeBuildMove -= OnOtherPlayerMadeBuildMove;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerMovedGoods -= OnOtherPlayerMovedGoods;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerChoseIncomeOrVictoryPoints -= OnOtherPlayerChoseIncomeOrVictoryPoints;
			MultiplayerHelper.MultiplayerHelperInstance.OnOtherPlayerSurrender -= OnOtherPlayerSurrender;
		}
	}

	IEnumerator aiWaitingAnimation()
	{
		// The initial 0.5 s delay means a computation that finishes quickly never shows the
		// loading indicator. The fade-in starts once; after shouldAnimate is cleared, the fade-out
		// runs.
		yield return new WaitForSeconds(0.5f);
		bool alphaAnimate = true;
		while(shouldAnimate == true) {

			if(alphaAnimate) {
				TweenAlpha.Begin(GameObject.Find("AILoading"), 0.3f, 1f);
				alphaAnimate = false;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		TweenAlpha.Begin(GameObject.Find("AILoading"), 0.3f, 0f);
	}

	/// <summary>
	/// Runs on a worker thread, so no Unity API may be used here because that API is main-thread
	/// only. Clearing _buildInfoPending is what releases buildPhaseCoroutine, so it must stay after
	/// buildPhaseMoves is assigned.
	/// </summary>
	void getBuildInfo() 
	{
		GameState gameState = GameStateSingleton.getInstance();
		buildPhaseMoves = gameState.ai_buildTrackNew();
		_buildInfoPending = false;
	}

	IEnumerator buildPhaseCoroutine(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		// The player index is captured before any waiting, so the money-animation check below
		// keeps using the player who made these moves.
		int playerIndex = gameState.currentPlayer;

		if (multiplayer)
		{
			var indexInList = -1;

			while (indexInList == -1)
			{
				for (int i = 0; i < buildMovePlayerNumbers.Count; i++)
				{
					if (buildMovePlayerNumbers[i] == gameState.playersOrderInfo[playerIndex].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			buildPhaseMoves = buildInfoMoves[indexInList];
			buildMovePlayerNumbers.RemoveAt(indexInList);
			buildInfoMoves.RemoveAt(indexInList);
		}
		else
		{
			shouldAnimate = true;

			_buildInfoPending = true;
			StartCoroutine(aiWaitingAnimation ());
			// The AI computation runs on its own thread so frames keep rendering. This coroutine
			// checks every 0.1 s for getBuildInfo to clear the flag.
			Thread m_Thread = new Thread(new ThreadStart(getBuildInfo));
			m_Thread.Start();
			while(_buildInfoPending)
			{
				yield return new WaitForSeconds(0.1f);
			}
			// Hides the indicator right away instead of waiting up to 0.3 s for
			// aiWaitingAnimation's next check.
			TweenAlpha.Begin(GameObject.Find("AILoading"), 0.3f, 0f);
			shouldAnimate = false;
		}

		List<List<BoardFieldHex.CityColor>> goodsSupplySpaces = gameState.board.goodsSupplySpaces;

		int supplyCount;
		int goodSupplyCount;
		supplyCount = 0;
		goodSupplyCount = 0;

		IsMoveProceeding = true;

		camRoll = Camera.main.GetComponent<CamerRoll>();
		GamePlay gamePlay = Camera.main.GetComponent<GamePlay>();

		// With a move list, each move is applied and then animated. With a null list,
		// gameState.build is called directly for the current player.
		if (buildPhaseMoves != null)
		{
			for (int i = 0; i < buildPhaseMoves.Count; i++)
			{
				// The new BoardFieldHex is built from the board field before makeMove changes it.
				// The sub-coroutines use this pre-move hex, for example its land cost and village
				// tokens.
				BoardFieldHex hex = new BoardFieldHex(gameState.board.getBoardFieldHex(buildPhaseMoves[i].x, buildPhaseMoves[i].y));
				ErrorBuildTrack moveError = gameState.makeMove(buildPhaseMoves[i]);

				// The move is applied to the game state first, and only a legal move is animated.
				if (moveError.isLegal)
				{
					switch (buildPhaseMoves[i].mooveType)
					{
						case InfoMove.MooveType.Build:
						case InfoMove.MooveType.BuildBaronsToken:
							yield return StartCoroutine(buildTrackCorountine(buildPhaseMoves[i], gameState, gamePlay, hex));
							break;

						case InfoMove.MooveType.BuildUrbanization:
							yield return StartCoroutine(buildCityCorountine(buildPhaseMoves[i], gameState, gamePlay, hex));
							break;

						case InfoMove.MooveType.BuildCityGrowth:
							yield return StartCoroutine(addGoodsToCityCorountine(buildPhaseMoves[i], gameState, gamePlay, hex));
							break;

						case InfoMove.MooveType.TutorialTxt:
							yield return StartCoroutine(showTutorialMessage(buildPhaseMoves[i].txt));
							break;
					}

					// Waits frame by frame until this player's money animations are finished
					// before the next move.
					while (gamePlay.considerMoneyAnimations(gameState, playerIndex))
					{
						yield return new WaitForEndOfFrame();
					}

					yield return new WaitForSeconds(waitTime);
				}
				else
				{
					// An illegal move counts as a disconnect in multiplayer. In every case the
					// remaining moves are skipped and the turn still ends through FinishTurn
					// below.
					if (multiplayer)
					{
						Camera.main.GetComponent<GamePlay>().OnUserDisconnected(this);
					}
					break;
				}
			}

			buildPhaseMoves = null;
			// botPass is true while FinishTurn is clicked and is cleared once the coroutine
			// finishes.
			FinishTurn.botPass = true;
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("FinishTurn").GetComponent<UIButton> ().onClick);
		}
		else
		{
			bool resultTest = gameState.build(gameState.currentPlayer, null);
			if(!resultTest) { Debug.Log("Rails did not build"); yield return false; }
		}
		FinishTurn.botPass = false;
		IsMoveProceeding = false;
	}


	IEnumerator buildTrackCorountine(InfoMove infoMove, GameState gameState, GamePlay gamePlay, BoardFieldHex hex)
	{
		// Camera target at the build hex; the rail is placed at this same position after the
		// camera stops.
		Vector3 newPosition = new Vector3(VectorMap.points [infoMove.x, infoMove.y, 0], VectorMap.points [infoMove.x, infoMove.y, 1], 0f);
		StartCoroutine(camRoll.moveCameraToNewPosition(newPosition));
		yield return new WaitWhile(() => camRoll.CameraIsMoving);

		EventDelegate.Execute(GameObject.Find("Tracks").GetComponent<UIButton>().onClick);

		if (infoMove.mooveType == InfoMove.MooveType.BuildBaronsToken)
		{
			gamePlay.ShowJustBuiltToken(hex);
		}
		else
		{
			// val indexes railsDictionary.railTiles; specialBool true selects side A and false
			// selects side B. The side's integer value goes to findRail, where 0 picks the first
			// prefab name of each pair.
			int index = infoMove.val;
			RailTail railTail = gameState.railsDictionary.railTiles[index];
			RailTail.Side side = infoMove.specialBool ? RailTail.Side.A : RailTail.Side.B;

			GameObject rail = findRail(index, (int)side);
			Vector3 rotation = findRailRotation(infoMove.specialVal1);
			// Removing the raycaster and event trigger stops the placed tile from reacting to
			// pointer input; bot marks it for RotateRails as a tile placed by this code.
			Destroy(rail.GetComponent<UnityEngine.UI.GraphicRaycaster>());
			Destroy(rail.GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>());
			rail.GetComponentInChildren<RotateRails>().bot = true;
			rail.GetComponent<Canvas>().sortingOrder = 3;
			var costImageContainerTransform = rail.transform.Find("CostImgsContainer");

			if (costImageContainerTransform != null) {
				costImageContainerTransform.GetComponent<Canvas>().overrideSorting = true;
			}

			// checkCityTracks sets gameState.currentRailTail.index from the clone name. railCost
			// below reads currentRailTail, so this call has to come before it.
			string railName = checkCityTracks(rail.name);
			int newX = VectorMap.findX(newPosition.x);
			int newY = VectorMap.findY(newPosition.y, newX);

			RotateRails.updateTracksLeftTxt(false);
			// The tile starts at 1.2 scale and fully transparent; after the fade it is tweened
			// back to scale 1.
			rail.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			string result = rail.name.Replace("(Clone)", string.Empty);
			rail.transform.Find(result).gameObject.GetComponent<RectTransform>().transform.eulerAngles = rotation;

			UnityEngine.UI.Image railRender = rail.GetComponentInChildren<UnityEngine.UI.Image>();
			railRender.color = new Color(1, 1, 1, 0);
			rail.transform.position = newPosition;
			float trans = 0;
			StartCoroutine(rail.GetComponentInChildren<RotateRails>().animateCoin(infoMove.y, infoMove.x, hex.landType));

			// Any object already mapped at this cell is destroyed and replaced by the new tile.
			if (VectorMap.mappedRails[infoMove.x, infoMove.y] != null)
			{
				Destroy(VectorMap.mappedRails[infoMove.x, infoMove.y]);
			}
			VectorMap.mappedRails[infoMove.x, infoMove.y] = rail;

			// Raises alpha by alphaTrans every 0.1 s. With alphaTrans 0.3 the values are 0.3, 0.6,
			// 0.9 and 1.2, so the loop ends after four steps.
			while (railRender.color.a < 1)
			{
				trans += alphaTrans;
				railRender.color = new Color(1, 1, 1, trans);
				yield return new WaitForSeconds(0.1f);
			}

			while (rail.GetComponentInChildren<RotateRails>().blockMove == true) { yield return new WaitForEndOfFrame(); }
			TweenScale.Begin(rail, 0.3f, Vector3.one);
			TweenScale.Begin(rail.transform.Find(result).gameObject, 0.3f, Vector3.one);
			// The cost is negative: the land cost of the pre-move hex plus the tile's build cost
			// for the chosen side. For example, 2 and 3 give -5.
			int railCost = -(hex.landCost() + gameState.currentRailTail.buildCost(side));
			rail.GetComponentInChildren<RotateRails>().BuildTrackAnimate(gameState, railCost);

			while (rail.GetComponentInChildren<RotateRails>().animatingTrack)
			{
				yield return new WaitForEndOfFrame();
			}

			// The RotateRails component is removed after its animation, so the tile stays fixed on
			// the map.
			Destroy(rail.GetComponentInChildren<RotateRails>());
			rail.GetComponent<Canvas>().sortingOrder = 1;
		}

		// Decrements the number shown in the tracks-left label; the label must contain an integer
		// for Int32.Parse to succeed.
		int tracksLeft = Int32.Parse(GameObject.Find("TracksLeftBuildTxt").GetComponent<UILabel>().text);
		tracksLeft--;
		GameObject.Find("TracksLeftBuildTxt").GetComponent<UILabel>().text = tracksLeft.ToString();
	}

	IEnumerator buildCityCorountine(InfoMove infoMove, GameState gameState, GamePlay gamePlay, BoardFieldHex hex)
	{
		Vector3 cityPosition = new Vector3(VectorMap.points[hex.indX, hex.indY, 0], VectorMap.points[hex.indX, hex.indY, 1], 10);

		// specialVal1 picks the city colour from 0 to 5. On inverted maps the _inverted variant of
		// each prefab is loaded.
		int color = infoMove.specialVal1;
		GameObject city = null;
		string railsNamed = null;
		string prefabName = null;
		string inverted = string.Empty;
		if (GameStateSingleton.getInstance().board.isMapHexInverted)
		{
			inverted = "_inverted";
		}
		switch (color)
		{
			case 0:
				prefabName = "CityIcon/RedCityTrack" + inverted;
				break;

			case 1:
				prefabName = "CityIcon/YellowCityTrack" + inverted;
				break;

			case 2:
				prefabName = "CityIcon/PurpleCityTrack" + inverted;
				break;

			case 3:
				prefabName = "CityIcon/BlueCityTrack" + inverted;
				break;

			case 4:
				prefabName = "CityIcon/GreyCityTrack" + inverted;
				break;

			case 5:
				prefabName = "CityIcon/BlackCityTrack" + inverted;
				break;
		}

		// The city is created off screen and is moved to its hex only after the camera arrives.
		city = GamePlay.InstantiateRailHex(Resources.Load(prefabName) as GameObject, new Vector3(-50, -50, 0));
		Destroy(city.GetComponentInChildren<RotateRails>());
		int newerX = VectorMap.findX(cityPosition.x);
		int newerY = VectorMap.findY(cityPosition.y, newerX);

		RotateRails.updateTracksLeftTxt(true);
		if (VectorMap.mappedRails[newerY, newerX] != null)
		{
			Destroy(VectorMap.mappedRails[newerY, newerX]);
		}
		VectorMap.mappedRails[newerY, newerX] = city;

		StartCoroutine(camRoll.moveCameraToNewPosition(cityPosition));
		yield return new WaitWhile(() => camRoll.CameraIsMoving);
		EventDelegate.Execute(GameObject.Find("Cities").GetComponent<UIButton>().onClick);
		if (Camera.main.GetComponent<AudioPlaySource>().isEffects())
		{
			GameObject.Find("UI Root").GetComponent<AudioSource>().clip = Resources.Load("Sound/city") as AudioClip;
			GameObject.Find("UI Root").GetComponent<AudioSource>().Play();
		}
		city.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		city.GetComponent<Canvas>().sortingOrder = 5;
		city.transform.position = cityPosition;
		Destroy(city.GetComponent<UnityEngine.UI.GraphicRaycaster>());
		Destroy(city.GetComponentInChildren<RotateRails>());
		Destroy(city.GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>());
		TweenScale.Begin(city, 0.3f, Vector3.one);
		city.GetComponent<Canvas>().sortingOrder = 2;
		yield return new WaitForSeconds(0.3f);
		// hex is the village as it was before the move; the new city's colour is on the board.
		gamePlay.InsertColorBlindModeCityTokenIfNeeded(gameState.board.getBoardFieldHex(hex.indX, hex.indY));
		// Tokens are added for the pre-move hex and pawns are removed from the cell. Goods are
		// then added through addGoodsToCityCorountine using the same urbanization move.
		gamePlay.addTokens(hex, true);
		FinishTurn.RemovePawnsAt(newerY, newerX);
		yield return StartCoroutine(addGoodsToCityCorountine(infoMove, gameState, gamePlay, hex));
	}

	IEnumerator addGoodsToCityCorountine(InfoMove infoMove, GameState gameState, GamePlay gamePlay, BoardFieldHex hex)
	{
		Vector3 cityPosition = new Vector3(VectorMap.points[hex.indX, hex.indY, 0], VectorMap.points[hex.indX, hex.indY, 1], 10);
		// val is the supply slot to draw goods from; slots are named GoodsSlot00, GoodsSlot01 and
		// so on.
		int goodsIndex = infoMove.val;

		List<List<BoardFieldHex.CityColor>> goodsSupplySpaces = gameState.board.goodsSupplySpaces;
		int supplyCount = goodsSupplySpaces.Count + 1;
		int goodSupplyCount = 0;
		if (supplyCount > 0)
		{
			// The number of goods per slot is read from GoodsSlot00's children minus one. With
			// fewer than three, only two goods are placed and the third image is destroyed.
			goodSupplyCount = GameObject.Find ("GoodsSlot00").transform.childCount - 1;
		}
		if (goodsIndex < supplyCount)
		{
			// City growth always adds goods. Urbanization adds them unless the map sets
			// isMapUrbanizationDoNotAddGoods.
			if ((infoMove.mooveType == InfoMove.MooveType.BuildUrbanization
				&& !gameState.board.isMapUrbanizationDoNotAddGoods)
				|| infoMove.mooveType == InfoMove.MooveType.BuildCityGrowth)
			{
				GameObject clone = Instantiate(addGoods, new Vector3(-5000, -5000, 0), Quaternion.identity) as GameObject;
				GameObject.Find(clone.name + "/AddGoods0").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("GoodsPrefab/" + GameObject.Find("GoodsSlot" + goodsIndex.ToString("00") + "/Goods0").GetComponent<UISprite>().spriteName);
				GameObject.Find(clone.name + "/AddGoods0").GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
				GameObject.Find(clone.name + "/AddGoods1").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("GoodsPrefab/" + GameObject.Find("GoodsSlot" + goodsIndex.ToString("00") + "/Goods1").GetComponent<UISprite>().spriteName);
				GameObject.Find(clone.name + "/AddGoods1").GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
				if (goodSupplyCount < 3)
				{
					Destroy(GameObject.Find(clone.name + "/AddGoods2"));
				}
				else
				{
					GameObject.Find(clone.name + "/AddGoods2").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("GoodsPrefab/" + GameObject.Find("GoodsSlot" + goodsIndex.ToString("00") + "/Goods2").GetComponent<UISprite>().spriteName);
					GameObject.Find(clone.name + "/AddGoods2").GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
				}

				StartCoroutine(camRoll.moveCameraToNewPosition(cityPosition));
				yield return new WaitWhile(() => camRoll.CameraIsMoving);

				clone.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
				clone.transform.position = cityPosition;
				yield return new WaitForSeconds(waitTime);

				GoodsDragDetection.goodPlace = cityPosition;
				// GoodsDragDetection.goodPlace is moved before each good is added. For a city at
				// (10, 5) the three places are (9.3, 5), (10.5, 5) and (10.15, 4.3).
				for (int i = 0; i < (goodSupplyCount >= 3 ? 3 : 2); i++)
				{
					BoardFieldHex.CityColor color = BoardFieldHex.CityColor.None;
					switch (i)
					{
						case 0:
							GoodsDragDetection.goodPlace.x = GoodsDragDetection.goodPlace.x - 0.7f;
							break;

						case 1:
							GoodsDragDetection.goodPlace.x = GoodsDragDetection.goodPlace.x + 0.7f + 0.5f;
							break;

						case 2:
							GoodsDragDetection.goodPlace.y = GoodsDragDetection.goodPlace.y - 0.7f;
							GoodsDragDetection.goodPlace.x = GoodsDragDetection.goodPlace.x - 0.7f / 2f;
							break;
					}
					// Each good's colour comes from the sprite name copied from the supply slot.
					color = GoodsDragDetection.getColor(GameObject.Find(clone.name + "/AddGoods" + i).GetComponent<UnityEngine.UI.Image>().sprite.name);
					InitGoods.addGoods(hex.townID, color, hex.indX, hex.indY);
				}
				Destroy(clone);
				InitGoods.goodsPlacement(true);
				if (infoMove.mooveType == InfoMove.MooveType.BuildCityGrowth)
				{
					GameObject growthMarkerClone = Instantiate(growthMarker, new Vector3(cityPosition.x - 1.55f, cityPosition.y, 10), Quaternion.identity) as GameObject;
					growthMarkerClone.transform.FindChild("CityGrowthMarkerImg").GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
					growthMarkerClone.transform.rotation = Camera.main.transform.rotation;
					Camera.main.GetComponent<GamePlay>().alphaGrowthMarkered(growthMarkerClone);
				}
				int supplySpacesCount = goodsSupplySpaces.Count;
				// The used slot is destroyed and each later slot is renamed one lower. With four
				// supply spaces and goodsIndex 1, GoodsSlot02 to GoodsSlot04 become GoodsSlot01 to
				// GoodsSlot03.
				Destroy(GameObject.Find("GoodsSlot" + (goodsIndex.ToString("00"))));
				for (int i = (goodsIndex + 1); i < (supplySpacesCount + 1); i++)
				{
					GameObject.Find("GoodsSlot" + i.ToString("00")).name = "GoodsSlot" + (i - 1).ToString("00");
				}
			}
		}
		GameObject.Find("Goods").GetComponent<UIGrid>().enabled = true;
	}


	IEnumerator showTutorialMessage(string message)
	{
		// Fades in the message box with a localized title, then waits 0.6 s before checking the
		// mouse.
		TweenAlpha.Begin(GameObject.Find("TutorialMessageMenu"), 0.6f, 1f);
		GameObject.Find("TutorialMessageMenu/TTutorialMessage/MessageBox/Message").GetComponent<UILabel>().text = message;
		GameObject.Find("TutorialMessageMenu/TTutorialMessage/MessageBox/Title").GetComponent<UILabel>().text = Localization.Get("PopupHint");

		yield return new WaitForSeconds(0.6f);

		bool clicked = false;
		// Any frame on which the left mouse button is held closes the message, whether or not the
		// press started on the box.
		while (!clicked)
		{
			if (Input.GetMouseButton(0))
			{
				clicked = true;
			}
			yield return new WaitForEndOfFrame();
		}

		TweenAlpha.Begin(GameObject.Find("TutorialMessageMenu"), 0.6f, 0f);
		yield return new WaitForSeconds(0.6f);
	}


	IEnumerator buyCapitalCoroutine(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		int loanLevel = -1;
		int currentCapital = 0;

		if (multiplayer)
		{
			var indexInList = -1;

			while (indexInList == -1)
			{
				for (int i = 0; i < loanPlayerNumbers.Count; i++)
				{
					if (loanPlayerNumbers[i] == gameState.playersOrderInfo[gameState.currentPlayer].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			loanLevel = loanLevels[indexInList];
			loanPlayerNumbers.RemoveAt(indexInList);
			loanLevels.RemoveAt(indexInList);
		}
		else
		{
			loanLevel = gameState.ai_buyCapital();
		}

		IsMoveProceeding = true;
		yield return StartCoroutine(showWindowIfNeeded());

		// currentCapital is zero, so loanLevel is the number of arrow clicks. A loanLevel of 3
		// clicks three times and then presses LoanBtn. A loanLevel of 0 or less clicks nothing.
		for (int i = currentCapital; i < loanLevel; i++)
		{
			EventDelegate.Execute (GameObject.Find ("LoanCanvas/IncreaseArrow").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("LoanCanvas/IncreaseArrow").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("LoanCanvas/IncreaseArrow").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (clickWait);
		}
		// LoanBtn is always pressed, so the loan step is confirmed even when no arrow was clicked.
		EventDelegate.Execute (GameObject.Find ("LoanBtn").GetComponent<UIEventTrigger> ().onPress);
		yield return new WaitForSeconds(pressTime);
		EventDelegate.Execute (GameObject.Find ("LoanBtn").GetComponent<UIEventTrigger> ().onRelease);
		EventDelegate.Execute (GameObject.Find ("LoanBtn").GetComponent<UIButton> ().onClick);

		yield return new WaitForSeconds (waitTime);

		IsMoveProceeding = false;
	}

	IEnumerator bidCoroutine(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		int bid = -2;

		// Clicks run from one below the minimum bid up to the bid. With a minimum of 5 and a bid
		// of 7, the arrow is clicked for 4, 5 and 6, which is three clicks.
		int currentBid = gameState.currentBidMinimumLevel -1;

		if (multiplayer)
		{
			var indexInList = -1;

			while (indexInList == -1)
			{
				for (int i = 0; i < bidPlayerNumbers.Count; i++)
				{
					if (bidPlayerNumbers[i] == gameState.playersOrderInfo[gameState.currentPlayer].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			bid = bidValues[indexInList];
			bidPlayerNumbers.RemoveAt(indexInList);
			bidValues.RemoveAt(indexInList);
		}
		else
		{
			bid = gameState.ai_bid ();
		}

		IsMoveProceeding = true;
		yield return StartCoroutine(showWindowIfNeeded());

		// A bid of -1 means passing: PassBtn is clicked and then BidBtn confirms it.
		if (bid == -1)
		{
			EventDelegate.Execute (GameObject.Find ("PassBtn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("PassBtn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("PassBtn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		else
		{
			for (int i = currentBid; i < bid; i++)
			{
				EventDelegate.Execute (GameObject.Find ("BidCanvas/IncreaseArrow").GetComponent<UIEventTrigger> ().onPress);
				yield return new WaitForSeconds(pressTime);
				EventDelegate.Execute (GameObject.Find ("BidCanvas/IncreaseArrow").GetComponent<UIEventTrigger> ().onRelease);
				EventDelegate.Execute (GameObject.Find ("BidCanvas/IncreaseArrow").GetComponent<UIButton> ().onClick);
				yield return new WaitForSeconds (clickWait);
			}
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIEventTrigger> ().onPress);
			yield return new WaitForSeconds(pressTime);
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIEventTrigger> ().onRelease);
			EventDelegate.Execute (GameObject.Find ("BidBtn").GetComponent<UIButton> ().onClick);
			yield return new WaitForSeconds (waitTime);
		}
		IsMoveProceeding = false;
	}

	IEnumerator actionCardCoroutine(bool multiplayer)
	{
		GameState gameState = GameStateSingleton.getInstance();
		// Waits pressTime before the decision is made or read.
		yield return new WaitForSeconds (pressTime);
		GameState.ActionKeyType actionCard;

		if (multiplayer)
		{
			var indexInList = -1;

			while (indexInList == -1)
			{
				for (int i = 0; i < actionTypePlayerNumbers.Count; i++)
				{
					if (actionTypePlayerNumbers[i] == gameState.playersOrderInfo[gameState.currentPlayer].playerNumber)
					{
						indexInList = i;
						break;
					}
				}
				yield return new WaitForSeconds(PhotonServicer.ServiceTimeInterval);
			}
			actionCard = actionTypes[indexInList];
			actionTypePlayerNumbers.RemoveAt(indexInList);
			actionTypes.RemoveAt(indexInList);
		}
		else
		{
			actionCard = gameState.ai_selectActionKey();
		}
		IsMoveProceeding = true;
		yield return StartCoroutine(showWindowIfNeeded());

		// Cards are numbered from 1. Values up to 7 click ActionCard1 to ActionCard7 and confirm
		// with TakeBtn. Higher values move down by 3 and confirm with TakePassBtn; for example,
		// enum value 8 gives 9, which clicks ActionCard6.
		int actionIndex = (int)actionCard + 1;
		int indexToClick = (actionIndex <= 7) ? actionIndex : actionIndex - 3;
		string buttonName = (actionIndex <= 7) ? "TakeBtn" : "TakePassBtn";
		actionIndex = indexToClick;

		EventDelegate.Execute (GameObject.Find ("ActionCard" + indexToClick).GetComponent<UIButton> ().onClick);
		// Setloan.actionCardSelected receives the card number that was clicked, not the enum value
		// plus one.
		Setloan.actionCardSelected = actionIndex;
		yield return new WaitForSeconds (waitTime);
		EventDelegate.Execute (GameObject.Find (buttonName).GetComponent<UIEventTrigger> ().onPress);
		yield return new WaitForSeconds(pressTime);
		EventDelegate.Execute (GameObject.Find (buttonName).GetComponent<UIEventTrigger> ().onRelease);
		EventDelegate.Execute (GameObject.Find (buttonName).GetComponent<UIButton> ().onClick);
		// 8 9 10 3 4 5 6 7
		yield return new WaitForSeconds (waitTime);
		IsMoveProceeding = false;
	}

	/// <summary>
	/// Maps a railTiles index from 0 to 12 to its prefab; side 0 loads the first name of each pair,
	/// and index 3 uses one prefab for both sides. The tile is created off screen at (-50, -50, 0).
	/// </summary>
	GameObject findRail(int index, int side)
	{
		string toInstantiate = null;
		switch (index)
		{
			case 0:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/21-22";
				}
				else
				{
					toInstantiate = "RailPrefab/22-21";
				}
				break;
			case 1:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/T21-T22";
				}
				else
				{
					toInstantiate = "RailPrefab/T22-T21";
				}
				break;
			case 2:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/23-T23";
				}
				else
				{
					toInstantiate = "RailPrefab/T23-23";
				}
				break;
			case 3:
				toInstantiate = "RailPrefab/T11";
				break;
			case 4:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/42-T41";
				}
				else
				{
					toInstantiate = "RailPrefab/T41-42";
				}
				break;
			case 5:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/T31-T34";
				}
				else
				{
					toInstantiate = "RailPrefab/T34-T31";
				}
				break;
			case 6:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/T42-41";
				}
				else
				{
					toInstantiate = "RailPrefab/41-T42";
				}
				break;
			case 7:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/43-T43";
				}
				else
				{
					toInstantiate = "RailPrefab/T43-43";
				}
				break;
			case 8:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/T32-T33";
				}
				else
				{
					toInstantiate = "RailPrefab/T33-T32";
				}
				break;
			case 9:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/44-45";
				}
				else
				{
					toInstantiate = "RailPrefab/45-44";
				}
				break;
			case 10:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/44-47";
				}
				else
				{
					toInstantiate = "RailPrefab/47-44";
				}
				break;
			case 11:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/47-46";
				}
				else
				{
					toInstantiate = "RailPrefab/46-47";
				}
				break;
			case 12:
				if (side == 0)
				{
					toInstantiate = "RailPrefab/45-46";
				}
				else
				{
					toInstantiate = "RailPrefab/46-45";
				}
				break;
		}
		return GamePlay.InstantiateRailHex(Resources.Load(toInstantiate) as GameObject, new Vector3(-50, -50, 0));
	}

	/// <summary>
	/// Static table of clone names, built on first use.
	/// </summary>
	private static Dictionary<string, int> _railNamesDict;

	/// <summary>
	/// Maps a placed clone's name to the name of its tiles-left label. For rail tiles it also sets
	/// currentRailTail.index, using findRail's numbering; both orientations share one label and one
	/// index. For example, "T41-42(Clone)" sets index 4 and returns "42-T41LeftTxt". City names
	/// return their label without changing the index. A null or unknown name returns null.
	/// </summary>
	private string checkCityTracks(string railName)
	{
		GameState gameState = GameStateSingleton.getInstance();

		if (railName != null)
		{
			// Built once on first use and shared by all instances. "-(Clone)" maps to the same
			// entry as "T11(Clone)".
			if (null == _railNamesDict)
			{
				_railNamesDict = new Dictionary<string, int>(31)
				{
					{"RedCityTrack(Clone)", 0},
					{"YellowCityTrack(Clone)", 1},
					{"PurpleCityTrack(Clone)", 2},
					{"BlueCityTrack(Clone)", 3},
					{"GreyCityTrack(Clone)", 4},
					{"21-22(Clone)", 5},
					{"22-21(Clone)", 6},
					{"T21-T22(Clone)", 7},
					{"T22-T21(Clone)", 8},
					{"23-T23(Clone)", 9},
					{"T23-23(Clone)", 10},
					{"T11(Clone)", 11},
					{"-(Clone)", 11},
					{"42-T41(Clone)", 12},
					{"T41-42(Clone)", 13},
					{"T31-T34(Clone)", 14},
					{"T34-T31(Clone)", 15},
					{"T42-41(Clone)", 16},
					{"41-T42(Clone)", 17},
					{"43-T43(Clone)", 18},
					{"T43-43(Clone)", 19},
					{"T32-T33(Clone)", 20},
					{"T33-T32(Clone)", 21},
					{"44-45(Clone)", 22},
					{"45-44(Clone)", 23},
					{"44-47(Clone)", 24},
					{"47-44(Clone)", 25},
					{"47-46(Clone)", 26},
					{"46-47(Clone)", 27},
					{"45-46(Clone)", 28},
					{"46-45(Clone)", 29},
				};
			}

			int railIndex;

			if (_railNamesDict.TryGetValue(railName, out railIndex))
			{
				switch (railIndex)
				{
					case 0:
						return "RedCityLeftTxt";
					case 1:
						return "YellowCityLeftTxt";
					case 2:
						return "PurpleCityLeftTxt";
					case 3:
						return "BlueCityLeftTxt";
					case 4:
						return "GreyCityLeftTxt";
					case 5:
						gameState.currentRailTail.index = 0;
						return "21-22LeftTxt";
					case 6:
						gameState.currentRailTail.index = 0;
						return "21-22LeftTxt";
					case 7:
						gameState.currentRailTail.index = 1;
						return "T21-T22LeftTxt";
					case 8:
						gameState.currentRailTail.index = 1;
						return "T21-T22LeftTxt";
					case 9:
						gameState.currentRailTail.index = 2;
						return "23-T23LeftTxt";
					case 10:
						gameState.currentRailTail.index = 2;
						return "23-T23LeftTxt";
					case 11:
						gameState.currentRailTail.index = 3;
						return "T11LeftTxt";
					case 12:
						gameState.currentRailTail.index = 4;
						return "42-T41LeftTxt";
					case 13:
						gameState.currentRailTail.index = 4;
						return "42-T41LeftTxt";
					case 14:
						gameState.currentRailTail.index = 5;
						return "T31-T34LeftTxt";
					case 15:
						gameState.currentRailTail.index = 5;
						return "T31-T34LeftTxt";
					case 16:
						gameState.currentRailTail.index = 6;
						return "T42-41LeftTxt";
					case 17:
						gameState.currentRailTail.index = 6;
						return "T42-41LeftTxt";
					case 18:
						gameState.currentRailTail.index = 7;
						return "43-T43LeftTxt";
					case 19:
						gameState.currentRailTail.index = 7;
						return "43-T43LeftTxt";
					case 20:
						gameState.currentRailTail.index = 8;
						return "T32-T33LeftTxt";
					case 21:
						gameState.currentRailTail.index = 8;
						return "T32-T33LeftTxt";
					case 22:
						gameState.currentRailTail.index = 9;
						return "44-45LeftTxt";
					case 23:
						gameState.currentRailTail.index = 9;
						return "44-45LeftTxt";
					case 24:
						gameState.currentRailTail.index = 10;
						return "44-47LeftTxt";
					case 25:
						gameState.currentRailTail.index = 10;
						return "44-47LeftTxt";
					case 26:
						gameState.currentRailTail.index = 11;
						return "47-46LeftTxt";
					case 27:
						gameState.currentRailTail.index = 11;
						return "47-46LeftTxt";
					case 28:
						gameState.currentRailTail.index = 12;
						return "45-46LeftTxt";
					case 29:
						gameState.currentRailTail.index = 12;
						return "45-46LeftTxt";
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Rotation step k from 0 to 5 becomes a z angle of (360 - 60k) mod 360; step 2 gives 240. Any
	/// other value leaves the zero vector.
	/// </summary>
	Vector3 findRailRotation(int rotation)
	{
		Vector3 result = new Vector3(0, 0, 0);
		switch (rotation)
		{
			case 0:
				result = new Vector3(0, 0, 0);
				break;
			case 1:
				result = new Vector3(0, 0, 300);
				break;
			case 2:
				result = new Vector3(0, 0, 240);
				break;
			case 3:
				result = new Vector3(0, 0, 180);
				break;
			case 4:
				result = new Vector3(0, 0, 120);
				break;
			case 5:
				result = new Vector3(0, 0, 60);
				break;
		}
		return result;
	}
}
