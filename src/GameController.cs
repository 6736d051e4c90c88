/*
 * Runs a Towers of Hanoi game in Unity: it builds discs on three towers, moves them when towers
 * are clicked, scores each level and plays a self-solving demo behind the menu. Taps, number keys
 * and the demo coroutine all go through click, which either lifts the top disc of a tower into
 * hover or drops the held disc onto a tower. Each list in stacks holds a tower's discs from bottom
 * to top. A win records scores through the achievements object, animates the discs back to the
 * first tower and calls InitLevel with one more disc. Game state and the hint count are kept in
 * PlayerPrefs, and OnGUI lays out menus in a 1600x1200 space scaled to the screen.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{

	/// <summary>
	/// PlayerPrefs key under which the remaining hint count is stored as a decimal string;
	/// GetHintCount, ConsumeHint and AddHints all read it.
	/// </summary>
	public const string KEY_HINTS = "H9x_c";
	
    /// <summary>
    /// Hint count used when the key has never been written.
    /// </summary>
    private const int INITIAL_HINTS = 0;

    
    /// <summary>
    /// Its DiscMeshBuilder supplies the inner and outer radii for every level, and InitLevel
    /// instantiates copies of it.
    /// </summary>
    public GameObject templateDisc;
    /// <summary>
    /// Parent of all disc objects; its position is the origin for disc placement.
    /// </summary>
    public GameObject discs;
    /// <summary>
    /// Arrow object that ShowHint activates and HideHint deactivates.
    /// </summary>
    public GameObject hint;
    
    public AudioSource error;
    public AudioSource gameMusic;
    public AudioSource victoryMusic;
	
    public GUIText scoreText;
    public GUIText highscoreText;
    public GUIText winText;
    public GUIText gameTitleText;
    
    
    public CameraController cameraControl;
	

    /// <summary>
    /// Disc count of the level in play, set by InitLevel.
    /// </summary>
    public int currentLevel = 3;
    public float speed = 1.0f;
    public float hoverAltitude = 3f;
    /// <summary>
    /// Recomputed for each level; GetTargetY uses it to stack discs.
    /// </summary>
    private float thickness = 0.2f;


    /// <summary>
    /// Every disc of the current level in creation order, so the entry at position i has index i;
    /// SetGameState and StartNextLevel look discs up here by index. Index 0 is the smallest disc.
    /// </summary>
    private System.Collections.ArrayList disclist = new System.Collections.ArrayList();
    /// <summary>
    /// Three towers, each ordered from bottom (position 0) to top (last entry).
    /// </summary>
    private System.Collections.ArrayList[] stacks = new System.Collections.ArrayList[3];
    /// <summary>
    /// Demo script as a flat list of tower indices alternating from and to, so each solver move
    /// becomes two clicks.
    /// </summary>
    private System.Collections.Generic.List<int> solution = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Disc lifted off a tower; it is in no stack list while held, and the field is null when
    /// nothing is held.
    /// </summary>
    private DiscController hover = null;
	
    private int moves = 0;
    private float levelTimer = 0;
    private int score = 0;
    private int maxScore = 0;
    private int levelScore = 0;
    /// <summary>
    /// Minimum move count 2^n - 1 for the level.
    /// </summary>
    private int optimalMoves;
    /// <summary>
    /// True while the game plays itself behind the menu; the field starts true.
    /// </summary>
    private bool demomode = true;
	
	/// <summary>
	/// Save read once in Start; HasSave and the demo-mode "Continue Game" button depend on it.
	/// </summary>
	private HanoiTower.GameState previousGame = null;

    
    /// <summary>
    /// Cached copy of the stored count, refreshed by ConsumeHint and AddHints.
    /// </summary>
    private int hints = 0;
    private bool showHint = false;
    private HanoiTower.Move hintMove = null;
    
	private IAP iap = null;
	private Menu menu = Menu.Game;
    private bool gameWon = false;
    
	
	public Font guifont;

    
	/// <summary>
	/// Next position in solution for RunDemo.
	/// </summary>
	private int runDemoIndex = 0;
    
    
	
    #region MAIN INIT / RUN

    void Start()
    {
        Application.targetFrameRate = 100;
        
        stacks[0] = new System.Collections.ArrayList();
        stacks[1] = new System.Collections.ArrayList();
        stacks[2] = new System.Collections.ArrayList();
        
        gameMusic.time = 20;
        gameMusic.Play();

        // Ratios of the screen to the 1600x1200 layout, used by OnGUI and the LateUpdate hit test.
        // At 800x600 both are 0.5, so a rect placed at (500,500) lands at (250,250).
        sw = Screen.width / 1600f;
        sh = Screen.height / 1200f;
        guiScale = new Vector3(sw, sh, 1);
        

        // Init (only) the remote PlayGames platform.
        try
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
            // If this throws, remotePlatform stays null, and the main menu then shows only the
            // local Score button.
            remotePlatform = GooglePlayGames.PlayGamesPlatform.Activate();
        } catch(System.Exception e)
        {
            Debug.LogError(e);
        }
        
        
        
        // Init the local and connect it to Social.Active
        try
        {
            // Local score store loaded from "Social"; if loading fails, an empty one is used.
            xmlSocialPlatform = UnityEngine.SocialPlatforms.XMLSocialPlatform.Load("Social");
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            xmlSocialPlatform = new UnityEngine.SocialPlatforms.XMLSocialPlatform();
        }

        achievements = new HanoiSocial();
        achievements.InitLocalPlatform(xmlSocialPlatform);

        // Replaces the active social platform with the local one, so Social.localUser below
        // authenticates the local store.
        UnityEngine.Social.Active = xmlSocialPlatform;
        
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                achievements.LoadPlatform(xmlSocialPlatform);
            } else
            {
                Debug.Log("Failed to authenticate Social.Active");
            }
            
        });

        // Determine if user was signed in.
        try
        {
            // The flag is 1 only after a successful sign-in, and GetInt returns 0 when the key is
            // missing, so the silent sign-in is skipped on a first run.
            int signedIn = PlayerPrefs.GetInt("SignedIn");
            if (signedIn == 1)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(ok =>
                {
                    Debug.Log("SignedIn " + ok);
                    PlayerPrefs.SetInt("SignedIn", ok ? 1 : 0);

                    if (ok) { achievements.SetRemotePlatform(remotePlatform); }

                });
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        
        // Legacy scores are moved into the XML store, saved, and then deleted from their old
        // place.
        if (achievements.LoadLegacyScore())
        {
            xmlSocialPlatform.Save();
            achievements.DeleteLegacyScore();
        }
        
        iap = GetComponent<IAP>();
        
        hints = GetHintCount();

        
        // The save is read before InitLevel(3) so that the menu can offer it.
        previousGame = LoadGameState();
        
        // demomode is already true from its initializer, so InitLevel builds the solution that
        // RunDemo plays.
        InitLevel(3);
        demomode = true;

        
        
        StartCoroutine(RunDemo());
    }

    void OnGUI()
    {
        // Scales every GUI rect from the 1600x1200 layout to the screen.
        GUI.matrix = Matrix4x4.TRS(new Vector3(guiScale.x, guiScale.y, 0), Quaternion.identity, guiScale);
        GUI.skin.font = guifont;
        
        
        if (menu == Menu.Score)
        {
            GUI.Box(new Rect(100F, 160F, 1400F, 1000F), string.Empty);


            int numberOfScores = 7;

            int levelNo = achievements.GetHighestLevel();
            int totalHighScore = achievements.GetHighScore();
            int yPosition = 200;
            GUI.Label(new Rect(240F, yPosition, 800, 160), "High Score");
            GUI.Label(new Rect(1200F, yPosition, 400, 160), totalHighScore <= 0 ? "--" : string.Format("{0:0,0}", totalHighScore));

            // With numberOfScores at 7, at most six levels are listed, counting down from the
            // highest. For highest level 10 these are 10 to 5, and levels with a negative score
            // are skipped without using a row.
            for (int i = 1; i < numberOfScores; i++)
            {
                int level = levelNo - i + 1;
                
                int levelScore = achievements.GetLevelScore(level);
                if (levelScore < 0) continue;
                yPosition += 120;

                GUI.Label(new Rect(240F, yPosition, 400, 160), "Level");
                GUI.Label(new Rect(640F, yPosition, 400, 160), "" + level);
                GUI.Label(new Rect(1200F, yPosition, 400, 160),  string.Format("{0:0,0}", levelScore));
            }
        }


        // The button click is handled here; taps outside the button are handled in LateUpdate.
        if (menu == Menu.ExitDialog && GUI.Button(new Rect(500, 500, 600, 200), "Exit?"))
        {
            Debug.Log("QUIT");
            Application.Quit();
            return;
        }
        else if (menu == Menu.MainMenu)
        {
            GUI.Box(new Rect(100F, 160F, 1400F, 1000F), string.Empty);


            // Start a new game
            if (GUI.Button(new Rect(200F, 280F, 1200F, 160F), "Start New Game"))
            {
                score = 0;
                // demomode is cleared before SetMenu so the camera resets to the game view. The
                // running RunDemo stops at its next check, and InitLevel skips building a
                // solution.
                demomode = false;
                SetMenu(Menu.Game);
                speed = 11f;
                UpdateScore();
                InitLevel(3);
            }

            // This button and the next share one rect, and only one of them can show because their
            // demomode checks are opposite.
            if (!demomode && GUI.Button(new Rect(200F, 480F, 1200F, 180F), "Continue Game"))
            {
                SetMenu(Menu.Game);
            }
			
			// Offered only from the demo when a save exists; SetGameState rebuilds the saved
			// level.
			if (demomode && HasSave() && GUI.Button(new Rect(200F, 480F, 1200F, 180F), "Continue Game (Lvl:" + previousGame.level + ")"))
            {
                demomode = false;
                SetMenu(Menu.Game);
                speed = 11f;

                SetGameState(previousGame);
            }

            if (!demomode && GUI.Button(new Rect(200F, 680F, 1200F, 180F), "Restart Level"))
            {
                demomode = false;
                SetMenu(Menu.Game);
                InitLevel(currentLevel);
            }

			if (remotePlatform != null)
			{
			    bool signedIn = false;
			    try { signedIn= GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated(); }
			    catch(System.Exception e) { Debug.LogException(e); }
			    

                // When signed in, the leaderboard, achievements and sign-out buttons are shown;
                // otherwise the local scores and sign-in buttons are shown.
                if (signedIn)
				{

					if (GUI.Button(new Rect(200F, 880F, 400F, 180F), "Leaderb."))
					{
						remotePlatform.ShowLeaderboardUI();
					}
					
					if (GUI.Button(new Rect(650F, 880F, 400F, 180F), "Achievs."))
					{  
						remotePlatform.ShowAchievementsUI();
					}
					
					if (GUI.Button(new Rect(1080F, 880F, 320F, 180F), "SignOut"))
					{
					    try
					    {
					        // Clearing the flag stops Start from signing in silently on the next
					        // launch.
					        PlayerPrefs.SetInt("SignedIn", 0);
					        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
					        achievements.SetRemotePlatform(null, false);
					    } catch (System.Exception e)
					    {
					        Debug.LogException(e);
					    }

					}
				}
				else
				{
					if (GUI.Button(new Rect(200F, 880F, 850F, 180F), "Scores"))
					{
						  SetMenu(Menu.Score);
					}
				
					
					if (GUI.Button(new Rect(1080F, 880F, 320F, 180F), "SignIn"))
					{
					    try
					    {
					        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(ok =>
					        {
					            Debug.Log("SignedIn " + ok);
					            PlayerPrefs.SetInt("SignedIn", ok ? 1 : 0);

					            if (ok) { achievements.SetRemotePlatform(remotePlatform); }
					        });
					    } catch (System.Exception e)
					    {
					        Debug.LogException(e);
					    }

					}
				}
			} else
			{
				// Without the remote platform, only the local score screen is offered.
				if (GUI.Button(new Rect(200F, 880F, 1200F, 180F), "Score"))
				{
					  SetMenu(Menu.Score);
				}
			}
        }
        else
        {
            // The in-game Menu button takes priority; the hint button exists only outside the
            // demo.
            if (menu == Menu.Game && GUI.Button(new Rect(100F, 1060F, 320F, 140F), "Menu"))
            {
                SetMenu(Menu.MainMenu);
            }
            else if (menu == Menu.Game && !demomode)
            {
                bool hasHints = hints > 0;
                bool hasIAP = iap.BillingSupported();
                // The button appears when hints remain or billing is supported, labelled "Hint: n"
                // or "Buy Hints".
                if (hasHints || hasIAP)
                {
                    string hintsBtnTxt =  hasHints ?  "Hint: " + hints : "Buy Hints";
                    if (GUI.Button(new Rect(1100F, 1060F, 400F, 140F), hintsBtnTxt))
                    {
                        // ConsumeHint decrements the stored count before the arrow is shown; a
                        // second press while an arrow is visible uses nothing.
                        if (!showHint && hasHints)
                        {
                            if (ConsumeHint())
                            {
                                ShowHint();
                            }
                        }
                        
                        if (!hasHints)
                        {
                            iap.BuyHints();
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Switching to the current menu does nothing, so the camera is not reset again. In the demo
    /// the camera always uses view 0. In a game, the menu and score screens use view 0 and
    /// returning to the game resets to view 1. ExitDialog leaves the camera unchanged.
    /// </summary>
    private void SetMenu(Menu newMenu)
    {
        if (menu == newMenu)
            return;

        menu = newMenu;

        if (demomode)
        {
            cameraControl.SetCamera(0);
        }
        else
        {
            if (menu == Menu.MainMenu || menu == Menu.Score)
            {
                cameraControl.SetCamera(0);
            }

            if (menu == Menu.Game) {
                cameraControl.ResetTo(1);
            }
        }
    }

    /// <summary>
    /// Back navigation: Score goes to MainMenu, MainMenu to Game, Game to ExitDialog, and
    /// ExitDialog back to Game.
    /// </summary>
    private void MenuBack()
    {
        if (menu == Menu.Score)
        {
            SetMenu(Menu.MainMenu);
        }
        else if (menu == Menu.MainMenu)
        {
            SetMenu(Menu.Game);
        }
        else if (menu == Menu.Game)
        {
            SetMenu(Menu.ExitDialog);
        }
        else if (menu == Menu.ExitDialog)
        {
            SetMenu(Menu.Game);
        }
    }
    
    
    void LateUpdate()
    {
        // True on the frame the left mouse button or a touch is released.
        var back = Input.GetKeyUp(KeyCode.Mouse0);

        // A tap on the Exit? button is left to OnGUI, which runs after LateUpdate.
        if(menu == Menu.ExitDialog && back && !new Rect(500 * sw, 500 * sh, 600 * sw, 200 * sh).Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
        {
            MenuBack();
            return;
        }
        
        // In the demo, a tap on the game view opens the main menu.
        if (back && demomode && menu == Menu.Game && !showHint)
        {
            SetMenu(Menu.MainMenu);
        }
    }
    
    void Update()
    {
        if (!demomode && menu == Menu.Game)
        {
            levelTimer += Time.deltaTime;
        }
        

        // Demo time spent in the main menu is added in milliseconds; when AddMenuTime reports an
        // achievement, the store is saved.
        if (demomode && menu == Menu.MainMenu && achievements.AddMenuTime((int)(Time.deltaTime * 1000)) )
        {
            xmlSocialPlatform.Save();
            Debug.Log("Menu Achievement achieved!");
        }


        gameTitleText.enabled = menu == Menu.MainMenu || menu == Menu.Score || demomode;
        scoreText.enabled = !demomode;



        if (Input.GetKeyUp(KeyCode.Menu))
        {
            SetMenu(Menu.MainMenu);
            cameraControl.SetCamera(0);
            return;
        }
		
        // Escape quits from the exit dialog and goes one step back anywhere else.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (menu == Menu.ExitDialog)
            {
                Debug.Log("QUIT");
                Application.Quit();
                return;
            }
            else
            {
                DebugText.ClearTxt();
                MenuBack();
            }
		}
		
		
        if(!demomode) {
		    // Keys 1 to 3 click towers 0 to 2, and only outside the demo.
		    if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1)) { click(0); }
            if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2)) { click(1); }
            if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3)) { click(2); }
        }

        if(demomode || menu == Menu.MainMenu || menu == Menu.Score)
        {
            cameraControl.Rotate();
        }
    }

    /// <summary>
    /// Plays the solution one click every 0.25 s until demomode is cleared or the list ends. Three
    /// discs need 7 moves, or 14 clicks, which take about 3.5 s. The winning click starts
    /// StartNextLevelDemo.
    /// </summary>
    IEnumerator RunDemo()
    {
        runDemoIndex = 0;
        while (demomode && runDemoIndex < solution.Count)
        {
            int nextClick = solution[runDemoIndex++];
            click(nextClick);
            yield return new WaitForSeconds(0.25f);
            
        }
    }
    #endregion

    #region INIT/EXECUTE GAME LOGIC
    
    private float sw;
    private float sh;
    private Vector3 guiScale;

    /// <summary>
    /// Destroys the previous discs, resets per-level counters, and builds discCount discs stacked
    /// on tower 0.
    /// </summary>
    private void InitLevel(int discCount)
    {
        foreach (DiscController dc in disclist)
        {
            GameObject.Destroy(dc.gameObject);
        }
        disclist.Clear();

        hover = null;
        
        gameWon = false;
        moves = 0;
        levelTimer = 0;
        levelScore = 0;
        runDemoIndex = 0;

        stacks[0].Clear();
        stacks[1].Clear();
        stacks[2].Clear();

        winText.enabled = false;
        highscoreText.enabled = false;

        // For example, 3 discs give 7 moves.
        optimalMoves = ((1 << discCount) - 1);
        Debug.Log("Level = " + discCount + ", moves = " + optimalMoves);

        // Each solver move is stored as two tower indices so that RunDemo can replay it with
        // click.
        if (demomode)
        {
            solution.Clear();
            System.Collections.Generic.List<HanoiTower.Move> sol = HanoiTower.CreateSolution(discCount);
            foreach (var move in sol)
            {
                solution.Add(HanoiTower.TowerIndex(move.from));
                solution.Add(HanoiTower.TowerIndex(move.to));
            }
        }

        // Score for perfect play, which is discCount*(discCount-2)*100: 300 for 3 discs and 1500
        // for 5.
        maxScore = CalculateScore(discCount, optimalMoves, optimalMoves);

        foreach (DiscController dc in disclist)
        {
            GameObject.Destroy(dc.gameObject);
        }
        currentLevel = discCount;

        DiscMeshBuilder discbuilder = templateDisc.GetComponent<DiscMeshBuilder>();
        float minDiscRadius = discbuilder.innerRadius;
        float maxDiscRadius = discbuilder.outerRadius;
        // Discs are 0.35 thick up to 4 discs and thinner after that; 7 discs give 0.2, so the
        // stack height stays bounded.
        thickness = Mathf.Min(1.4f / discCount, 0.35f);
        float center = thickness / 2;

        // The smallest disc's outer radius is twice the inner radius plus the thickness; the
        // largest uses the template's outer radius.
        float minDiscOuterRadius = minDiscRadius * 2 + center * 2;
        float maxDiscOuterRadius = maxDiscRadius;
        
        for (int i = 0; i < discCount; i++)
        {
            // relativeDiameter is 0 for disc 0 (smallest) and 1 for the last disc, and the height
            // is interpolated in reverse. With 3 discs of 0.35, discs 0, 1 and 2 sit at 0.875,
            // 0.525 and 0.175.
            float relativeDiameter = i / (float)(discCount - 1);
            float yOffset = Mathf.Lerp(center, center + thickness * (discCount-1), 1 - relativeDiameter);
            // An x of -2 places the disc on the first tower.
            var pos = new Vector3(-2, yOffset, 0) + discs.transform.position;

            var qua = Quaternion.identity;

            GameObject obj = Instantiate(templateDisc, pos, qua) as GameObject;
            obj.name = "Disc_" + (i + 1);
            obj.transform.parent = discs.transform;

            DiscMeshBuilder dmb = obj.GetComponent<DiscMeshBuilder>();
            dmb.innerRadius = minDiscRadius;
            dmb.outerRadius = Mathf.Lerp(minDiscOuterRadius, maxDiscOuterRadius, relativeDiameter);

            dmb.thickness = thickness;
            dmb.edgeRadius = thickness / 4;
            dmb.relativeDiameter = dmb.outerRadius / maxDiscOuterRadius;

            obj.SetActive(true);

            // Materials cycle through Disc_1 to Disc_18, so disc i=18 reuses Disc_1.
            var di = i;
            while (di > 17) di -= 18;
            string discMatPath = "Materials/Disc_" + (di + 1);
            Material discMat = Resources.Load(discMatPath) as Material;

            if (discMat != null)
            {
                obj.renderer.material = discMat;
            }


            // Number labels are added only above 4 discs, and discs after the 14th get the "More"
            // label.
            if (discCount > 4)
            {
                string discNumberMatPath = "Materials/Number_" + (i < 14 ? "" + (i + 1) : "More");
                var discNumberMat = Resources.Load(discNumberMatPath) as Material;

                if (discNumberMat != null)
                {
                    dmb.AddNumber(discNumberMat);
                }
            }

            var dc = obj.GetComponent<DiscController>();
            dc.index = i;

            disclist.Add(dc);

            // Each new disc is larger than the previous one and is inserted at the bottom, so
            // tower 0 ends up ordered largest to smallest from the bottom, as IsVictory expects.
            stacks[0].Insert(0, dc);

            if (!demomode)
            {
                MakeFlipTiles();
            }
        }

    }


    public int getStackSize(int stack)
    {
        return stacks[stack].Count;
    }

    /// <summary>
    /// Returns the last entry (the top disc), or null for an empty tower.
    /// </summary>
    public DiscController getTop(int stack)
    {
        int size = stacks[stack].Count;
        if (size == 0)
        {
            return null;
        }
        else
        {
            return (stacks[stack])[size - 1] as DiscController;
        }
    }

    /// <summary>
    /// Same as getTop, but the disc is also removed from the list.
    /// </summary>
    public DiscController removeTop(int stack)
    {
        int size = stacks[stack].Count;
        if (size == 0)
        {
            return null;
        }
        else
        {
            System.Collections.ArrayList list = stacks[stack];
            var top = list[size - 1] as DiscController;

            list.RemoveAt(size - 1);

            return top;
        }
    }

    /// <summary>
    /// Resting height of a disc is thickness/2 + position*thickness; position 2 at 0.35 gives
    /// 0.875. A disc that is not in the tower's list, such as the held disc, gets hoverAltitude.
    /// </summary>
    public float GetTargetY(int stack, DiscController dc)
    {
        System.Collections.ArrayList list = stacks[stack];
        if (!list.Contains(dc))
        {
            return hoverAltitude;
        }

        int index = list.IndexOf(dc);

        return (thickness / 2) + index * thickness;
    }


    /// <summary>
    /// Two-phase input: with nothing held, the first click lifts a tower's top disc, and the next
    /// click tries to drop it.
    /// </summary>
    public void click(int stack)
    {
        // Any click dismisses a visible hint first.
        if (showHint)
        {
            HideHint();
        }

        // Clicks are ignored after a win until InitLevel clears gameWon.
        if (gameWon) return;

        if (hover != null)
        {
            DiscController discBelow = getTop(stack);
            // A disc cannot go onto a smaller one (lower index). The rejected disc stays held,
            // with an error sound and a camera shake.
            if (discBelow != null && discBelow.index < hover.index)
            {
                error.Play();
                cameraControl.Shake();
                return;
            }

            // Putting a disc back on the tower it came from is not counted as a move.
            if (hover.FromIndex() != stack)
            {
                moves++;
            }

            stacks[stack].Add(hover);
            hover.Drop(stack);
            

            // Only towers 1 and 2 are checked, because all discs start on tower 0.
            if (IsVictory(1) || IsVictory(2))
            {
                if (demomode)
                {
                    StartCoroutine(StartNextLevelDemo());
                }
                else
                {
                    Win();    
                }
                
            }

            hover = null;
        }
        else
        {           
            // Clicking an empty tower with nothing held does nothing.
            var dc = removeTop(stack);
            if (dc == null)
            {
                return;
            }

            dc.Hover(stack);
            hover = dc;
        }
    }


    private void Win()
    {
        // SaveGame runs before gameWon is set, because the guard would block it afterwards.
        if (!demomode && !gameWon) { SaveGame(); }
        gameMusic.Stop();
        victoryMusic.Play();

        gameWon = true;

        levelScore = CalculateScore(currentLevel, moves, optimalMoves);
        Debug.Log(" SCORE = " + levelScore);

        score += levelScore;

        // Keep track of previous high scores
        int oldHighScore = achievements.GetHighScore();
        // Old scores are read before AddLevelScore and AddHighScore replace them.
        int oldLevelScore = achievements.GetLevelScore(currentLevel);

        // Update and save new high scores
        bool isNewLevelHighScore = achievements.AddLevelScore(currentLevel, levelScore);
        bool isNewHighScore = achievements.AddHighScore(score);
        xmlSocialPlatform.Save();


        // Update the GUI with the current score of this game.
        winText.text = "YOU WIN!\nLevel Score: " + levelScore + " / " + maxScore;
        winText.enabled = true;

        // One message is shown, by priority: a new total high score, then a new level best, then
        // the old level best if it beat this run.
        if (isNewHighScore)
        {
            highscoreText.enabled = true;
            highscoreText.text = "New High Score: " + score;
        }
        else if (isNewLevelHighScore)
        {
            highscoreText.enabled = true;
            highscoreText.text = "New Level Score: " + levelScore;
        }
        else if (oldLevelScore > levelScore)
        {
            highscoreText.enabled = true;
            highscoreText.text = "Previous Level Score: " + oldLevelScore;
        }

        UpdateScore();
        StartCoroutine(StartNextLevel());

    }

    IEnumerator StartNextLevel()
    {
        yield return new WaitForSeconds(3); // We wait a while, so the player has time to read the current level score.
        // A level started during the wait ends this win, and only the music goes back.
        if (!gameWon) { gameMusic.Play(); victoryMusic.Stop(); yield break; }

        stacks[0].Clear();
        stacks[1].Clear();
        stacks[2].Clear();

        int count = disclist.Count;

        // The discs are restacked on tower 0 from the largest (last) down; each is lifted, added
        // and dropped. Waits run 0.36 s down to 0.12 s, and with 3 discs each disc waits twice
        // 0.36, 0.24 or 0.12 s. The loop ends early if gameWon is cleared.
        for (int n = count - 1; n >= 0 && gameWon; n--)
        {
            float waitTime = Mathf.Lerp(0.12f, 0.36f, n/(float)(count - 1));

            DiscController dc = disclist[n] as DiscController;
            dc.Hover(0);
            stacks[0].Add(dc);

            yield return new WaitForSeconds(waitTime);

            dc.Drop(0);

            yield return new WaitForSeconds(waitTime);
        }
        
        yield return new WaitForSeconds(0.5f);
        gameMusic.Play();
        victoryMusic.Stop();


        // A level started during the wait clears gameWon. This guard keeps the next level from
        // starting then.
        if (gameWon)
        {
            InitLevel(currentLevel + 1);
            // Saving after InitLevel stores the fresh, larger level as the resume point.
            SaveGame();
            MakeFlipTiles();
        }
    }

    /// <summary>
    /// After a 1.2 s pause the demo moves to a level with one more disc, unless a real game has
    /// started.
    /// </summary>
    IEnumerator StartNextLevelDemo()
    {
        yield return new WaitForSeconds(1.2f);
        if (demomode)
        {
            InitLevel(currentLevel + 1);
            StartCoroutine(RunDemo());
        }
        
    }


    /// <summary>
    /// The tower must hold at least currentLevel discs, with indices descending to 0 from the
    /// bottom; with 3 discs that is [2,1,0].
    /// </summary>
    private bool IsVictory(int stack)
    {
        System.Collections.ArrayList list = stacks[stack];

        if (list.Count < currentLevel) return false;

        for (int n = 0; n < currentLevel; n++)
        {
            DiscController dc = list[n] as DiscController;

            if (dc.index != currentLevel - 1 - n)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The score is level*(level-2)*100*(optimal/clicks)^2.5. At level 3 with 14 moves against 7
    /// optimal, this is 300*0.5^2.5, or about 53; a perfect run scores 300.
    /// </summary>
    private int CalculateScore(int level, int clicks, int optimalSolution)
    {
        return (int)((level) * (level - 2) * 100f * Mathf.Pow((optimalSolution / (float)clicks), 2.5f));
    }

    private void UpdateScore()
    {
        scoreText.text = "Score: " + score;
    }

    #endregion

    #region "Properties"

    /// <summary>
    /// Sound effects are enabled only outside the demo.
    /// </summary>
    public bool SFXOn()
    {
        return !demomode;
    }

    public bool IsDemoMode()
    {
        return demomode;
    }

    public bool IsMainMenu()
    {
        return menu == Menu.MainMenu;
    }

    public DiscController GetHover()
    {
        return hover;
    }
    #endregion

    #region "Game State"


    public bool HasSave()
    {
        return previousGame != null;
    }


    /// <summary>
    /// Re-reads the save from PlayerPrefs instead of using previousGame.
    /// </summary>
    public void LoadGame()
    {
        var gameState = LoadGameState();
        if (gameState == null) return;

        SetGameState(gameState);
    }

    /// <summary>
    /// InitLevel first builds the saved level with all discs on tower 0. The stacks are then
    /// refilled bottom to top from A, B and C, and negative entries are skipped. Moves and score
    /// are restored, and levelTimer stays at 0.
    /// </summary>
    public void SetGameState(HanoiTower.GameState state)
    {
        InitLevel(state.level);

        stacks[0].Clear();
        stacks[1].Clear();
        stacks[2].Clear();

        for (int i = 0; i < state.A.Length; i++)
        {
            int discIndex = state.A[i];
            if (discIndex < 0) continue;

            var disc = disclist[discIndex] as DiscController;
            disc.SetStack(0);
            stacks[0].Add(disc);
        }

        for (int i = 0; i < state.B.Length; i++)
        {
            int discIndex = state.B[i];
            if (discIndex < 0) continue;

            var disc = disclist[discIndex] as DiscController;
            disc.SetStack(1);
            stacks[1].Add(disc);
        }

        for (int i = 0; i < state.C.Length; i++)
        {
            int discIndex = state.C[i];
            if (discIndex < 0) continue;

            var disc = disclist[discIndex] as DiscController;
            disc.SetStack(2);
            stacks[2].Add(disc);
        }

        // The hovered disc is lifted over its tower and removed from that tower's list, matching
        // the state after removeTop.
        if (state.hoverDisc >= 0)
        {
            var disc = disclist[state.hoverDisc] as DiscController;
            hover = disc;
            hover.SetStack(state.hoverTower);
            hover.Hover(state.hoverTower);
            stacks[state.hoverTower].Remove(disc);
        }

        moves = state.moves;
        score = state.score;

        UpdateScore();
    }


	/// <summary>
	/// Returns null when the "SaveGame" key is missing or empty.
	/// </summary>
	public HanoiTower.GameState LoadGameState()
    {
        string serialized = PlayerPrefs.GetString("SaveGame", string.Empty);
        if (serialized == string.Empty)  return null;

        return HanoiTower.GameState.Deserialize(serialized);
    }

    /// <summary>
    /// Each tower's disc indices are written bottom to top into arrays of the tower's size. The
    /// held disc and its tower are recorded only when a disc is held. PlayerPrefs.Save writes the
    /// data to disk.
    /// </summary>
    public void SaveGame()
    {
        var gameState = new HanoiTower.GameState(currentLevel);
        gameState.score = score;
        gameState.level = currentLevel;
        gameState.moves = moves;

        gameState.A = new int[stacks[0].Count];
        gameState.B = new int[stacks[1].Count];
        gameState.C = new int[stacks[2].Count];

        for (int i = 0; i < stacks[0].Count; i++)
        {
            var disc = stacks[0][i] as DiscController;
            gameState.A[i] = disc.index;
        }

        for (int i = 0; i < stacks[1].Count; i++)
        {
            var disc = stacks[1][i] as DiscController;
            gameState.B[i] = disc.index;
        }

        for (int i = 0; i < stacks[2].Count; i++)
        {
            var disc = stacks[2][i] as DiscController;
            gameState.C[i] = disc.index;
        }

        if(hover != null)
        {
            gameState.hoverDisc = hover.index;
            gameState.hoverTower = hover.GetStack();
        }

        string serialized = gameState.Serialize();

        PlayerPrefs.SetString("SaveGame", serialized);

        PlayerPrefs.Save();
    }

    void MakeFlipTiles()
    {
    }


    /// <summary>
    /// Saves only in a level in progress; a won level is saved by Win and StartNextLevel.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if(paused && !demomode && !gameWon)
        {
            xmlSocialPlatform.Save();
            SaveGame();
            MakeFlipTiles();
        }
    }

    public void OnApplicationQuit()
    {
        // The social store is saved on every quit, including from the demo.
        xmlSocialPlatform.Save();
        Debug.Log(xmlSocialPlatform);

        if (!demomode && !gameWon)
        {
            SaveGame();
            MakeFlipTiles();
        }
    }

    #endregion

    #region "Hints"

    private int GetHintCount()
    {
		// int.Parse throws if the stored text is not an integer.
		string storedHints = PlayerPrefs.GetString(KEY_HINTS, "" + INITIAL_HINTS);
		//0 is initial amount of hints
        return int.Parse(storedHints);
    }
    /// <summary>
    /// Reads the stored value rather than the cache, and decrements only when it is positive.
    /// </summary>
    public bool ConsumeHint()
    {
		string storedHints = PlayerPrefs.GetString(KEY_HINTS, "" + INITIAL_HINTS);
		//0 is initial amount of hints
        int c = int.Parse(storedHints);
        if (c > 0)
        {
            c--;
			PlayerPrefs.SetString(KEY_HINTS, "" + c);
            hints = c;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds to the stored count and writes it to disk at once; for example, 2 stored plus 5 gives
    /// "7".
    /// </summary>
    public void AddHints(int count)
    {

		string storedHints = PlayerPrefs.GetString(KEY_HINTS, "" + INITIAL_HINTS);
		//0 is initial amount of hints
        int c = int.Parse(storedHints);
        c += count;

        PlayerPrefs.SetString(KEY_HINTS, "" + c);
        PlayerPrefs.Save();
        hints = c;
    }

    public void ShowHint()
    {
        if (showHint) return; // Already showing a hint.
        if (gameWon) return;
        

        // Make a copy of the current game state.
        // It is used to solve the nesxt state. (the disc we are about to put down.)
        HanoiTower.GameState gameState = MakeGameState();
        // MakeGameState returns the held disc to its source tower, so Solve sees every disc on a
        // tower and the first move is the next step from there.
        System.Collections.Generic.List<HanoiTower.Move> moves = HanoiTower.Solve(gameState);

        if (moves.Count > 0)
        {
            // We found a hint.
            hintMove = moves[0]; // Pick the first move in the list.

            // Translate the hint TO index and FROM index
            int FROM = HanoiTower.TowerIndex(hintMove.from);
            int TO = HanoiTower.TowerIndex(hintMove.to);

            // If the player is currently hovering a disc, ad It does not match the disc being moved.
            // Then we will 'click' the stack, to drop the hovering disc, then.
            // We run the hint as normal.
            if (hover != null && hover.FromIndex() != FROM)
            {
                // Dropping the held disc back on its own tower counts no move.
                click(hover.FromIndex());
            }

            // Set only after the click above, because click hides any visible hint.
            showHint = true;

            // The arrow will start at the disc that is going to be moved.
            DiscController start = getTop(FROM);

            // The arrow will end at the disc just below where it has to be put down.
            DiscController end = getTop(TO);


            float startFrom = 0.2f;
            float endAtHeight = 0.2f;
            if (start != null && start != hover)
            {
                startFrom = start.transform.localPosition.y;
            }

            if (end != null && end != hover)
            {
                endAtHeight = end.transform.localPosition.y;
            }

            // The arrow ends are 0.2 for an empty tower and are capped at 1.
            if (startFrom > 1) startFrom = 1;
            if (endAtHeight > 1) endAtHeight = 1;

            // Display and start the hint arrow animation.
            hint.SetActive(true);
            ArrowMesh arrow = hint.GetComponent<ArrowMesh>();
            // Towers 0, 1 and 2 map to x = -2, 0 and 2, matching the first tower's x of -2 in
            // InitLevel.
            arrow.S = (FROM * 2 - 2);
            arrow.E = (TO * 2 - 2);
            arrow.a = startFrom;
            arrow.b = endAtHeight;

            arrow.Start();
        }
    }

    public void HideHint()
    {
        hint.SetActive(false);
        showHint = false;
        hintMove = null;
    }

    /// <summary>
    /// Works like SaveGame but writes into the arrays created by the GameState(currentLevel)
    /// constructor. The held disc is added back to the tower it was lifted from.
    /// </summary>
    private HanoiTower.GameState MakeGameState()
    {
        var gameState = new HanoiTower.GameState(currentLevel);
        gameState.score = score;
        gameState.level = currentLevel;
        gameState.moves = moves;

        for (int i = 0; i < stacks[0].Count; i++)
        {
            var disc = stacks[0][i] as DiscController;
            gameState.A[i] = disc.index;
        }

        for (int i = 0; i < stacks[1].Count; i++)
        {
            var disc = stacks[1][i] as DiscController;
            gameState.B[i] = disc.index;
        }

        for (int i = 0; i < stacks[2].Count; i++)
        {
            var disc = stacks[2][i] as DiscController;
            gameState.C[i] = disc.index;
        }

        if (hover != null)
        {
            var fromTower = HanoiTower.ToTower(hover.FromIndex());
            int discNo = hover.index;

            gameState.Add(fromTower, discNo);
        }

        return gameState;
    }
    

    #endregion
    
    /// <summary>
    /// Game is the screen with no menu open; in the demo it shows the demo running.
    /// </summary>
    private enum Menu
    {
        Game,
        MainMenu,
        Score,
        ExitDialog
    }
	
	#region SOCIAL
    
    // Interfaces to the singular PGS native SDK.
    private UnityEngine.SocialPlatforms.ISocialPlatform remotePlatform;

    /// <summary>
    /// Local score store, saved after wins, menu achievements, pause and quit.
    /// </summary>
    private UnityEngine.SocialPlatforms.XMLSocialPlatform xmlSocialPlatform;
    /// <summary>
    /// Score and achievement bookkeeping over the local store, with the remote platform attached
    /// after sign-in.
    /// </summary>
    private HanoiSocial achievements;
    
    #endregion
    
    
    
}
