using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game screen from the main camera. It lays out the board's view of the game, shows the
/// canvas of each phase with its counters reset for the player to move, and lets AIHelp play
/// every turn that is not a local person's (an AI's, a remote player's, or a logged move still to
/// replay), one at a time. It prints each move and, at the end, the scores.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public bool baseModeTutorialSelected;
    public GameObject cancelBtn;
    public GameObject finishBtn;
    public static bool onGui;

    public AIHelp aiHelp;
    public GameObject loanCanvas;
    public GameObject bidCanvas;
    public GameObject actionCanvas;
    public GameObject railPanel;
    public GameObject upgradeButton;
    public GameObject tracksLeftLabel;
    public UIWidget itvpCanvas;
    public GameObject goodsSlots;
    public GameObject[] directionButtons;
    public UILabel phaseLabel;
    public UILabel[] playerLabels;

    /// <summary>How long AIHelp must stay idle after a move before the next turn is handed to it.</summary>
    private const float aiSettleTime = 1f;

    private int shownMoves = -1;
    private int shownPlayer = -1;
    private bool aiRunning;
    private bool aiForRemote;
    private int aiMoves;
    private float idleSince = -1f;
    private int printedMoves;
    private string moverName;
    private int moverRound;
    private bool endShown;
    private int panelRestoreFrames;
    private int panelTurn = -1;

    void Start()
    {
        GameState gameState = GameStateSingleton.getInstance();
        GoodsSelected.trackDirectionButtons = directionButtons;
        VectorMap.init(gameState.board);
        InitGoods.init(gameState.board);
        for (int i = 0; i < gameState.board.goodsSupplySpaces.Count; i++)
        {
            GameObject slot = NGUITools.AddChild(goodsSlots, Resources.Load("ListPrefab/Goods Slot", typeof(GameObject)) as GameObject);
            slot.name = "GoodsSlot" + i.ToString("00");
            for (int good = 0; good < gameState.board.goodsSupplySpaces[i].Count; good++)
            {
                slot.transform.Find("Goods" + good).GetComponent<UISprite>().spriteName = GoodsDragDetection.getSpriteName(gameState.board.goodsSupplySpaces[i][good]);
            }
        }
        goodsSlots.GetComponent<UIGrid>().Reposition();
        int rows = VectorMap.points.GetLength(0), columns = VectorMap.points.GetLength(1);
        transform.position = new Vector3(VectorMap.points[rows / 2, columns / 2, 0], VectorMap.points[rows / 2, columns / 2, 1], transform.position.z);
        printedMoves = gameState.log.Count;
        if (gameState.IsMultiplayerGame && MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnDisconnected += OnUserDisconnected;
        }
    }

    void OnDestroy()
    {
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnDisconnected -= OnUserDisconnected;
        }
    }

    void Update()
    {
        GameState gameState = GameStateSingleton.getInstance();
        printMoves(gameState);
        if (gameState.gameEnded)
        {
            if (!endShown)
            {
                endShown = true;
                showEnd(gameState);
            }
            return;
        }
        if (gameState.movesMade != shownMoves || gameState.currentPlayer != shownPlayer)
        {
            shownMoves = gameState.movesMade;
            shownPlayer = gameState.currentPlayer;
            moverName = gameState.current.name;
            moverRound = gameState.round;
            showPhase(gameState);
        }
        if (panelRestoreFrames > 0 && --panelRestoreFrames == 0)
        {
            restoreRailPanel(gameState.current.bottomTrackCanvas);
        }
        placeHeldRail(gameState);
        playAiTurn(gameState);
    }

    private void playAiTurn(GameState gameState)
    {
        bool replaying = gameState.notLoadedMoves != null && gameState.notLoadedMoves.Count > 0;
        if (aiRunning && aiForRemote && gameState.current.isLocal && !replaying && !aiHelp.IsMoveProceeding)
        {
            // After a remote player's move AIHelp would wait for the room to bring the next move,
            // but it is a local player's (the points of a delivery); the local game makes it.
            aiHelp.StopAllCoroutines();
            aiRunning = false;
            MultiplayerHelper.MultiplayerHelperInstance.MakeFirstChoiceOfRemoteAiDelivery();
            return;
        }
        if (gameState.current.IsHumanAndLocal && !gameState.IsMultiplayerTest && !replaying && !aiRunning)
        {
            return;
        }
        if (!aiRunning)
        {
            aiRunning = true;
            aiForRemote = gameState.IsMultiplayerGame && !gameState.current.isLocal;
            aiMoves = gameState.movesMade;
            idleSince = -1f;
            aiHelp.makeMove();
        }
        else if (gameState.movesMade != aiMoves && !aiHelp.IsMoveProceeding)
        {
            // A move has been made and AIHelp has let go of the buttons; its chain may still go on
            // (a delivery is followed by the points choice), so it must stay idle a while.
            if (idleSince < 0f)
            {
                idleSince = Time.time;
            }
            else if (Time.time - idleSince >= aiSettleTime)
            {
                aiRunning = false;
            }
        }
        else
        {
            idleSince = -1f;
        }
    }

    /// <summary>
    /// Shows the phase's canvas, its counters reset, and enables its buttons for a local person.
    /// </summary>
    private void showPhase(GameState gameState)
    {
        GameState.GamePhase phase = gameState.gamePhase;
        bool human = gameState.current.IsHumanAndLocal;
        loanCanvas.SetActive(phase == GameState.GamePhase.PlayerOrder);
        bidCanvas.SetActive(phase == GameState.GamePhase.Bid);
        actionCanvas.SetActive(phase == GameState.GamePhase.SelectActionTiles);
        railPanel.SetActive(phase == GameState.GamePhase.BuildTrack);
        tracksLeftLabel.SetActive(phase == GameState.GamePhase.BuildTrack);
        upgradeButton.SetActive(phase == GameState.GamePhase.MoveGoods);
        finishBtn.SetActive(phase == GameState.GamePhase.BuildTrack || phase == GameState.GamePhase.MoveGoods);
        finishBtn.GetComponent<UIButton>().isEnabled = human && !gameState.isChoosingIncomeOrPoints;
        phaseLabel.text = "Round " + gameState.round + ", " + phase + ": " + gameState.current.name + (gameState.isChoosingIncomeOrPoints ? " chooses income or points" : "");
        showPlayers(gameState);
        switch (phase)
        {
            case GameState.GamePhase.PlayerOrder:
                setLabel("LoanCanvas/LoanTxt", "0");
                setLabel("LoanCanvas/CoinTxt", "0");
                enable("LoanCanvas/IncreaseArrow", human && gameState.maxCapitalToBuy(gameState.currentPlayer) > 0);
                enable("LoanCanvas/DecreaseArrow", false);
                enable("LoanCanvas/LoanBtn", human);
                break;
            case GameState.GamePhase.Bid:
                setLabel("BidCanvas/BidTxt", Localization.Get("BidTxt"));
                enable("BidCanvas/IncreaseArrow", human && gameState.current.avalibleMoney() >= gameState.currentBidMinimumLevel);
                enable("BidCanvas/DecreaseArrow", false);
                enable("BidCanvas/BidBtn", human);
                enable("BidCanvas/PassBtn", human);
                break;
            case GameState.GamePhase.SelectActionTiles:
                for (int card = 1; card <= 7; card++)
                {
                    enable("ActionCanvas/ActionCard" + card, human && gameState.isActionKeyFree((GameState.ActionKeyType)(card - 1)));
                }
                Setloan.actionCardSelected = 0;
                enable("ActionCanvas/TakeBtn", human);
                enable("ActionCanvas/TakePassBtn", human);
                break;
            case GameState.GamePhase.BuildTrack:
                setLabel("TracksLeftBuildTxt", gameState.tracksLeft().ToString());
                if (human && gameState.round * 10 + gameState.currentPlayer != panelTurn)
                {
                    panelTurn = gameState.round * 10 + gameState.currentPlayer;
                    panelRestoreFrames = 2;
                }
                break;
            case GameState.GamePhase.MoveGoods:
                RefreshUpgradeLocomotiveButtonState();
                break;
        }
        if (gameState.isChoosingIncomeOrPoints && itvpCanvas.alpha != 1f)
        {
            ShowITVP();
        }
        else if (!gameState.isChoosingIncomeOrPoints)
        {
            itvpCanvas.alpha = 0f;
        }
        enable("ITVPCanvas/VPBtn", human && gameState.isChoosingIncomeOrPoints);
        enable("ITVPCanvas/ITBtn", human && gameState.isChoosingIncomeOrPoints);
    }

    private static void setLabel(string path, string text)
    {
        GameObject.Find(path).GetComponent<UILabel>().text = text;
    }

    private static void enable(string path, bool enabled)
    {
        GameObject.Find(path).GetComponent<UIButton>().isEnabled = enabled;
    }

    /// <summary>
    /// Makes the move for the current player; a refused one is shown in a pop-up, with the reason,
    /// to the person who tried it.
    /// </summary>
    public static ErrorBuildTrack applyMove(InfoMove move)
    {
        GameState gameState = GameStateSingleton.getInstance();
        ErrorBuildTrack result = gameState.makeMove(move);
        if (!result.isLegal && gameState.current.IsHumanAndLocal)
        {
            PopUpWindow.ShowPopUpErrorWindow(Localization.Get("MoveRefusedTitleKey"), result.message);
        }
        return result;
    }

    /// <summary>
    /// Shows the bottom panel as the player left it: slid away, or on the track or the city tab.
    /// </summary>
    private void restoreRailPanel(PlayerInfo.BottomTrackCanvas remembered)
    {
        RailPanel panel = railPanel.GetComponent<RailPanel>();
        panel.forced = true;
        if (panel.hidden != (remembered == PlayerInfo.BottomTrackCanvas.None))
        {
            panel.showBottomTracks();
        }
        if (remembered == PlayerInfo.BottomTrackCanvas.Cities)
        {
            panel.showCities();
        }
        else if (remembered == PlayerInfo.BottomTrackCanvas.Rails)
        {
            panel.showTracks();
        }
        panel.forced = false;
    }

    private RotateRails heldRail()
    {
        GameObject track = TrackController.getCurrentTrack();
        return track == null ? null : track.GetComponentInChildren<RotateRails>();
    }

    /// <summary>
    /// Handler of the bottom panel's rail items, each named as its prefab: the player takes that
    /// tile in hand, to put it on a hex, turn it and build it or take it back.
    /// </summary>
    public void pickRail()
    {
        GameState gameState = GameStateSingleton.getInstance();
        RailTail.Side side;
        int index = RailTail.findPrefab(UICamera.hoveredObject.name, out side);
        if (gameState.gamePhase != GameState.GamePhase.BuildTrack || !gameState.current.IsHumanAndLocal || UIDragDropItem.disabled || index < 0)
        {
            return;
        }
        GameObject rail = InstantiateRailHex(Resources.Load("RailPrefab/" + UICamera.hoveredObject.name) as GameObject, new Vector3(-50, -50, 0));
        RotateRails rotateRails = rail.GetComponentInChildren<RotateRails>();
        rotateRails.handled = true;
        rotateRails.railIndex = index;
        rotateRails.sideA = side == RailTail.Side.A;
        TrackController.setCurrentTrack(rail);
        UIDragDropItem.disabled = true;
        UIDragDropItem.itemActive = true;
        onGui = true;
        finishBtn.GetComponent<UIButton>().isEnabled = false;
    }

    /// <summary>A tap on the map puts the tile in hand on that hex.</summary>
    private void placeHeldRail(GameState gameState)
    {
        RotateRails rail = heldRail();
        if (rail == null || !Input.GetMouseButtonUp(0) || UICamera.hoveredObject == null || UICamera.hoveredObject.name != "UI Root")
        {
            return;
        }
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        int column = VectorMap.findX(point.x);
        int row = VectorMap.findY(point.y, column);
        if (gameState.board.getBoardFieldHex(row, column) != null)
        {
            rail.row = row;
            rail.column = column;
            TrackController.getCurrentTrack().transform.position = new Vector3(VectorMap.points[row, column, 0], VectorMap.points[row, column, 1], 0f);
        }
    }

    /// <summary>Handler of RotateBtn: turns the tile in hand.</summary>
    public void rotateRail()
    {
        if (heldRail() != null)
        {
            heldRail().turn();
        }
    }

    /// <summary>Handler of BuildBtn: builds the tile in hand where it lies, or says why not.</summary>
    public void confirmRail()
    {
        RotateRails rail = heldRail();
        if (rail == null || rail.row < 0)
        {
            return;
        }
        InfoMove move = new InfoMove(InfoMove.MooveType.Build, rail.railIndex, rail.row, rail.column);
        move.specialVal1 = rail.rotation;
        move.specialBool = rail.sideA;
        if (applyMove(move).isLegal)
        {
            if (VectorMap.mappedRails[rail.row, rail.column] != null)
            {
                Destroy(VectorMap.mappedRails[rail.row, rail.column]);
            }
            VectorMap.mappedRails[rail.row, rail.column] = TrackController.getCurrentTrack();
            Destroy(rail);
            TrackController.setCurrentTrack(null);
            UIDragDropItem.disabled = false;
            UIDragDropItem.itemActive = false;
            onGui = false;
        }
    }

    /// <summary>
    /// Handler of the six direction buttons (Dir0 to Dir5): the good in hand goes on along the
    /// link that leaves its town that way.
    /// </summary>
    public void directionClicked()
    {
        GameState gameState = GameStateSingleton.getInstance();
        PathForMoveGoods path = gameState.currentPath;
        int towns = path.vertexes.Count;
        gameState.moveGoodes_addDirectionToCurrentPath(UICamera.hoveredObject.name[3] - '0');
        if (path.vertexes.Count == towns || GoodsController.currentGood() == null)
        {
            return;
        }
        List<Vector3> steps = new List<Vector3>();
        foreach (RailDirectionController step in new PathForMoveGoods { vertexes = path.vertexes.GetRange(towns - 1, 2), directions = path.directions.GetRange(towns - 1, 1) }.getRailDirectionControllersList(gameState))
        {
            steps.Add(new Vector3(VectorMap.points[step.hex.indX, step.hex.indY, 0], VectorMap.points[step.hex.indX, step.hex.indY, 1], 0f));
        }
        steps.Insert(0, GoodsController.currentGood().transform.position);
        GoodsSelected.revertGoodsPos.Add(new List<Vector3[]> { steps.ToArray() });
        GoodsController.currentGood().transform.position = steps[steps.Count - 1];
        finishBtn.GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>Handler of the cancel button: the good goes back to its town.</summary>
    public void cancelGoodsMove()
    {
        GetComponent<GoodsPlaceOnClick>().canceled = true;
    }

    /// <summary>
    /// Delivers the good in hand along its path; the map then lets go of the town. A refused
    /// delivery says why.
    /// </summary>
    public void deliverGood()
    {
        GameState gameState = GameStateSingleton.getInstance();
        GameObject good = GoodsController.currentGood();
        int townID = gameState.currentPath.vertexes[0].hex.townID;
        ErrorBuildTrack result = gameState.moveGoods(gameState.currentPlayer, gameState.currentPath);
        if (!result.isLegal)
        {
            PopUpWindow.ShowPopUpErrorWindow(Localization.Get("MoveRefusedTitleKey"), result.message);
            return;
        }
        GoodsPlaceOnClick.removeRefAi(good, townID);
        Destroy(good);
        GoodsController.resetGood();
        InfoMove delivery = new InfoMove(InfoMove.MooveType.MooveGoods, gameState.currentPath.goodInd, gameState.currentPath.vertexes[0].hex.indX, gameState.currentPath.vertexes[0].hex.indY);
        delivery.directions = gameState.currentPath.directions;
        // A person's delivery leaves every points choice to its chooser (AIHelp's lets its game make the first).
        delivery.specialVal1 = 1;
        gameState.finishMoveSupplies(gameState.currentPlayer);
        if (gameState.IsMultiplayerGame)
        {
            MultiplayerHelper.MultiplayerHelperInstance.MoveGoods(delivery);
        }
        cancelGoodsMove();
    }

    /// <summary>Handler of UpgradeLoco: the locomotive goes up a level instead of a delivery.</summary>
    public void upgradeLocomotive()
    {
        InfoMove upgrade = new InfoMove(InfoMove.MooveType.MooveGoods, 0, 0, 0);
        upgrade.specialBool = true;
        if (applyMove(upgrade).isLegal)
        {
            applyMove(new InfoMove(InfoMove.MooveType.EndTurnMove, 0, 0, 0));
        }
    }

    private void printMoves(GameState gameState)
    {
        for (; printedMoves < gameState.log.Count; printedMoves++)
        {
            InfoMove move = gameState.log[printedMoves];
            string name = move.mooveType == InfoMove.MooveType.VPOrIncome ? gameState.playersOrderInfo[move.specialVal1].name
                : move.mooveType == InfoMove.MooveType.Bankrupt ? gameState.playersOrderInfo[move.val].name : moverName;
            Debug.Log("Round " + moverRound + ", " + name + ": " + describe(move));
        }
    }

    private static string describe(InfoMove move)
    {
        string where = " at " + move.x + "," + move.y;
        switch (move.mooveType)
        {
            case InfoMove.MooveType.Buy: return "takes " + move.val + " loans";
            case InfoMove.MooveType.Bid: return move.val < 0 ? "passes" : "bids " + move.val;
            case InfoMove.MooveType.SelectAction: return "takes " + (GameState.ActionKeyType)move.val;
            case InfoMove.MooveType.Build: return "builds tile " + move.val + (move.specialBool ? "A" : "B") + " turned " + move.specialVal1 + where;
            case InfoMove.MooveType.BuildUrbanization: return "builds a city" + where;
            case InfoMove.MooveType.BuildCityGrowth: return "adds goods to the city" + where;
            case InfoMove.MooveType.BuildBaronsToken: return "places a baron's token" + where;
            case InfoMove.MooveType.MooveGoods: return move.specialBool ? "upgrades the locomotive" : "delivers a good from" + where.Substring(3) + " over " + move.directions.Count + " links";
            case InfoMove.MooveType.VPOrIncome: return move.specialBool ? "takes victory points" : "takes income";
            case InfoMove.MooveType.Bankrupt: return "goes bankrupt";
            default: return move.mooveType.ToString();
        }
    }

    /// <summary>One line a player: money, income, points and locomotive.</summary>
    private void showPlayers(GameState gameState)
    {
        for (int i = 0; i < playerLabels.Length; i++)
        {
            PlayerInfo player = i < gameState.playersOrderInfo.Length ? gameState.playersOrderInfo[i] : null;
            playerLabels[i].text = player == null ? "" : player.name + ": money " + player.moneyCount + ", income " + player.incomeLevel
                + ", points " + player.victoryPoints + ", locomotive " + player.locomotive + (player.isBankrupt ? ", bankrupt" : "");
        }
    }

    private void showEnd(GameState gameState)
    {
        foreach (GameObject canvas in new[] { loanCanvas, bidCanvas, actionCanvas, railPanel, upgradeButton, tracksLeftLabel, finishBtn })
        {
            canvas.SetActive(false);
        }
        itvpCanvas.alpha = 0f;
        PlayerInfo winner = gameState.winner();
        phaseLabel.text = "Game over. Winner: " + winner.name;
        Debug.Log(phaseLabel.text);
        showPlayers(gameState);
        foreach (PlayerInfo player in gameState.playersOrderInfo)
        {
            Debug.Log(player.name + ": " + player.victoryPoints + " victory points, " + player.moneyCount + " money, income " + player.incomeLevel + (player.isBankrupt ? ", bankrupt" : ""));
        }
        PopUpWindow.ShowPopUpWindow(Localization.Get("GameOverTitleKey"), winner.name);
    }

    /// <summary>Lays out the goods tokens of the new city.</summary>
    public void addTokens(BoardFieldHex hex, bool flag)
    {
        InitGoods.goodsPositioning(InitGoods.goodsState[hex.townID], true, false);
    }

    public void alphaGrowthMarkered(GameObject growthMarker)
    {
        StartCoroutine(fadeIn(growthMarker.transform.Find("CityGrowthMarkerImg").GetComponent<UnityEngine.UI.Image>()));
    }

    private IEnumerator fadeIn(UnityEngine.UI.Image image)
    {
        for (float alpha = 0f; alpha < 1f; alpha += 0.1f)
        {
            image.color = new Color(1f, 1f, 1f, alpha);
            yield return new WaitForSeconds(0.05f);
        }
        image.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>Money changes show at once, so there is never an animation to wait for.</summary>
    public bool considerMoneyAnimations(GameState gameState, int playerIndex)
    {
        return false;
    }

    /// <summary>
    /// The pawn sprite of a colour (ChoosePawnColor.getSpriteIndex reads it back); "pawn_none" for
    /// no colour.
    /// </summary>
    public static string GetSpriteNameOfPawn(PlayerInfo.PlayerColor color)
    {
        switch (color)
        {
            case PlayerInfo.PlayerColor.colorP1:
                return "pawn_red";
            case PlayerInfo.PlayerColor.colorP2:
                return "pawn_blue";
            case PlayerInfo.PlayerColor.colorP3:
                return "pawn_green";
            case PlayerInfo.PlayerColor.colorP4:
                return "pawn_yellow";
            case PlayerInfo.PlayerColor.colorP5:
                return "pawn_purple";
            case PlayerInfo.PlayerColor.colorP6:
                return "pawn_black";
            default:
                return "pawn_none";
        }
    }

    /// <summary>
    /// With the colour blind setting ("ColorBlindMode" 1), a new city shows its colour's number.
    /// </summary>
    public void InsertColorBlindModeCityTokenIfNeeded(BoardFieldHex hex)
    {
        if (PlayerPrefs.GetInt("ColorBlindMode", 0) == 1)
        {
            GameObject token = new GameObject("ColorBlindToken");
            token.transform.parent = VectorMap.mappedRails[hex.indX, hex.indY].transform;
            token.AddComponent<UILabel>().text = ((int)hex.cityColor + 1).ToString();
        }
    }

    /// <summary>A rail or city tile on the map canvas at the position.</summary>
    public static GameObject InstantiateRailHex(GameObject prefab, Vector3 position)
    {
        GameObject rail = Instantiate(prefab, GameObject.Find("MapCanvas").transform) as GameObject;
        rail.transform.position = position;
        return rail;
    }

    /// <summary>
    /// The room's game cannot go on (the connection is lost, or a move from the room was refused):
    /// the player is told, and the menu follows.
    /// </summary>
    public void OnUserDisconnected(object sender)
    {
        PopUpWindow.ShowPopUpErrorWindow(Localization.Get("ConnectionProblemTitleKey"), Localization.Get("GameInterruptedKey"), window => Application.LoadLevel("PlayerStaging"));
    }

    /// <summary>Handler of SurrenderBtn: the local person gives up the game.</summary>
    public void surrender()
    {
        GameState gameState = GameStateSingleton.getInstance();
        int player = System.Array.FindIndex(gameState.playersOrderInfo, p => p.IsHumanAndLocal && !p.isBankrupt);
        if (player >= 0)
        {
            gameState.BankruptPlayer(player);
        }
    }

    /// <summary>Tells everyone that the player has given up the game.</summary>
    public IEnumerator PlayerSurrendered(string playerName)
    {
        PopUpWindow.ShowPopUpWindow(Localization.Get("PlayerSurrenderedTitleKey"), playerName);
        yield return new WaitForSeconds(2f);
    }

    public void RefreshUpgradeLocomotiveButtonState()
    {
        GameState gameState = GameStateSingleton.getInstance();
        upgradeButton.GetComponent<UIButton>().isEnabled = gameState.current.IsHumanAndLocal && !gameState.isChoosingIncomeOrPoints
            && gameState.current.locomotive < GameState.highestLocomotive;
    }

    /// <summary>Shows the income or points choice, from the first player who earned points.</summary>
    public void ShowITVP()
    {
        Setloan.currentPlayer = 0;
        itvpCanvas.alpha = 1f;
    }

    /// <summary>A baron's token on the city.</summary>
    public void ShowJustBuiltToken(BoardFieldHex hex)
    {
        GameObject token = new GameObject("BaronsToken");
        token.transform.parent = GameObject.Find("MapCanvas").transform;
        token.transform.position = new Vector3(VectorMap.points[hex.indX, hex.indY, 0], VectorMap.points[hex.indX, hex.indY, 1], 0f);
        token.AddComponent<UISprite>().spriteName = "barons_token";
    }
}
