/*
 * Runs one level of a grid-clearing picture game: it builds boundary blocks around the play field,
 * loads a picture and its name, spawns timed webs at the big enemy, keeps the score, and draws the
 * HUD and popups with immediate-mode GUI. The public members CalculateScore, PercentageCompleted
 * and OnLifeLost take in cleared areas, completion percent and lost lives. Update watches
 * completion and starts OnUserWinsRoutine once it reaches targetProgress. Pausing works through
 * Time.timeScale and the IsGamePaused flag. The hasWon, hasLost, isInGuessMode and pause flags
 * choose which popup OnGUI draws, and scenes load asynchronously behind a loading image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityArabicSupport;

public class SceneClass : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Minimum share of the grid, in whole percent, that one clear must reach before it counts
	/// toward the consecutive-clear bonus in CalculateScore.
	/// </summary>
	private const int MIN_AREA_FOR_BONUS = 5;

	#endregion

	#region Options

	public float blockSize = 0.5f;
	public int width = 24;
	public int height = 16;
	public Color boundryColor = Color.black;
	public Color baseColor = Color.white;

	/// <summary>
	/// Seconds each web lives before CreateWeb's delayed Destroy removes it.
	/// </summary>
	public float webDuration = 2.0f;
	/// <summary>
	/// Interval of the repeating CreateWeb call. Because the first call is skipped, the first web
	/// appears after one full interval, 10 seconds by default.
	/// </summary>
	public float webRepeatTime = 10.0f;
	/// <summary>
	/// Completion percent at which Update starts the win routine. OnGUI also uses it to place the
	/// marker on the progress bar.
	/// </summary>
	public int targetProgress = 70;

	#endregion

	#region Properties

	public GameObject blockPrefab;
	public GameObject collidableBlock;

	/// <summary>
	/// Half-extents of the field in world units, set in Awake by integer division: 24 and 16 give
	/// 12 and 8.
	/// </summary>
	public int boundryX;
	public int boundryY;

	public GameObject bigEnemy;
	/// <summary>
	/// The position getters return arrays that match this array and hurdles index for index.
	/// </summary>
	public GameObject[] smallEnemies;
	public GameObject[] hurdles;
	public GameObject enemyWeb;
	public GameObject celebrationPrefab;
	public GameObject enemyBlast;

	private bool _enemyHit = false;
	private bool _gamePaused = false;
	private int _lives = 0;
	private int _completed = 0;
	private MeshProcesserClass _meshClass;

	private bool hasWon = false;
	private bool hasLost = false;

	private AsyncOperation loadLevelTask;

	private long playerScore = 0;
	private string nextLevelName;

	private bool isCelebrationActive = false;

	private int picToGuess;
	private string nameToGuess;

	private AudioSource bgMusic;

	private string language;
	private bool isSoundsEnabled;

	private string picNameForDisplay;

	#region Styles and Textures

	private GUIStyle pauseButton;
	private GUIStyle guessButton;
	private GUIStyle resumeButton;
	private GUIStyle retryButton;
	private GUIStyle nextButton;
	private GUIStyle quitButton;
	private GUIStyle guessInputButton;
	private GUIStyle closeButton;
	private GUIStyle textFieldStyle;
	private Texture2D life;
	private Texture2D progressBarBg;
	private Texture2D progressBarEmpty;
	private Texture2D progressBarFull;
	private Texture2D targetProgressMarker;

	private bool isInGuessMode = false;

	private GUIStyle playerScoreStyle;
	private GUIStyle picNameStyle;
	
	#endregion

	private bool isPopupActive = false;

	/// <summary>
	/// Time.time of the last clear that reached MIN_AREA_FOR_BONUS, or 0 when the previous clear
	/// fell short. Nonzero means the next qualifying clear earns the bonus.
	/// </summary>
	private float lastClearTime;
	/// <summary>
	/// Ratio of screen height to 960. All GUI sizes are scaled by it, so a 1920-pixel-high screen
	/// doubles every rectangle.
	/// </summary>
	private float sizeFactor = 1.0f;
	/// <summary>
	/// Lets CreateWeb ignore the immediate call that InvokeRepeating makes at time 0.
	/// </summary>
	private bool isCreateWebFirstRun = true;

	private string userInput = string.Empty;

	#endregion

	#region Property Definitions

	public bool hasEnemyHit {
		get {
			return this._enemyHit;
		}
		set {
			this._enemyHit = value;
		}
	}

	/// <summary>
	/// True for any pause, popup or win, not only game over.
	/// </summary>
	public bool IsGamePaused {
		get {
			return _gamePaused;
		}
		set {
			this._gamePaused = value;
		}
	}

	public int Lives 
	{	
		get  
		{
			return this._lives;
		}
		set 
		{
			this._lives = value;
			// Any value below 1 ends the game. bgMusic is used here, so it must exist before lives
			// can fall that low; Start's initial value of 3 is safe before the audio source is
			// added.
			if (this._lives < 1) {
				pauseGame ();
				hasLost = true;
				bgMusic.Stop ();
				if (isSoundsEnabled) {
					AudioClip sound = (AudioClip)Resources.Load ("Sounds/level_lose");
					bgMusic.PlayOneShot (sound);
				}
			}
		}
	}

	public MeshProcesserClass MeshClass {
		get {
			return _meshClass;
		}
		set {
			this._meshClass = value;
		}
	}

	public int PercentageCompleted {
		get {
			return _completed;
		}
		set {
			this._completed = value;
		}
	}
	#endregion

	public bool IsGameOver(){
		return (hasWon || hasLost);
	}

	public bool IsLevelCompleted(){
		return hasWon;
	}

	#region Unit Methods

	void Awake () {
		// Runs in Awake so that the boundaries and the mesh processor are ready before Start and
		// before any other component's Start reads them.
		boundryX = width/2;
		boundryY = height/2;
		MeshClass = new MeshProcesserClass (boundryX, boundryY, blockSize);
	}

	void Start () {
		// Goes through the setter. A value of 1 or more only stores the count.
		Lives = 3;
		
		// Get sizeFactor of current screen.
		sizeFactor = Screen.height / 960.0f;

		// Music configuration
		bgMusic = (AudioSource)gameObject.AddComponent ("AudioSource");
		bgMusic.clip = (AudioClip) Resources.Load("Sounds/game");
		bgMusic.loop = true;
		bgMusic.volume = 1.0f;
		// End of music configurations

		// Language configurations
		language = GameData.LanguageSuffix();

		// Sounds configurations
		isSoundsEnabled = (bool)GameData.Settings()["sounds"];

		#region Boundry Lines
		
		// Walks every grid point from -boundryY to boundryY and -boundryX to boundryX in blockSize
		// steps, but spawns blocks only on the outer ring. With 24×16 and 0.5 that is 49×33
		// points, 160 of them on the ring. The exact float comparisons work because 0.5 steps add
		// up exactly.
		for (float i = boundryY * -1; i <= boundryY; i += blockSize) {
			for (float j = boundryX * -1; j <= boundryX; j += blockSize) {
				
				if (j == boundryX || j == boundryX * -1 || i == boundryY || i == boundryY * -1) {
					
					// Each ring point gets two objects: a visible block at z 4 and a collidable
					// block at z 1, both tinted boundryColor.
					GameObject go = (GameObject) Instantiate(blockPrefab);
					go.transform.position = new Vector3(j, i, 4);
					go.renderer.material.color = boundryColor;
					go.renderer.material.shader = Shader.Find ("Transparent/Diffuse");
					go.name = "block:" + j + "," + i;

					GameObject collidableGo = (GameObject) Instantiate(collidableBlock);
					collidableGo.transform.position = new Vector3(j, i, 1);
					collidableGo.renderer.material.shader = Shader.Find ("Transparent/Diffuse");
					collidableGo.renderer.material.color = boundryColor;
					collidableGo.name = "enemyblock:" + j + "," + i;
				}
			}
		}
		
		#endregion

		#region Game GUI

		pauseButton = new GUIStyle ();
		// Every button texture has a normal and a pressed version, each loaded with the language
		// suffix so that localized art is picked up.
		pauseButton.normal.background = (Texture2D) Resources.Load ("UI/btn_pause"+language);
		pauseButton.active.background = (Texture2D) Resources.Load ("UI/btn_pause_pressed"+language);

		guessButton = new GUIStyle ();
		guessButton.normal.background = (Texture2D) Resources.Load ("UI/btn_guess"+language);
		guessButton.active.background = (Texture2D) Resources.Load ("UI/btn_guess_pressed"+language);

		resumeButton = new GUIStyle ();
		resumeButton.normal.background = (Texture2D) Resources.Load ("UI/btn_resume"+language);
		resumeButton.active.background = (Texture2D) Resources.Load ("UI/btn_resume_pressed"+language);
		
		retryButton = new GUIStyle ();
		retryButton.normal.background = (Texture2D) Resources.Load ("UI/btn_retry"+language);
		retryButton.active.background = (Texture2D) Resources.Load ("UI/btn_retry_pressed"+language);
		
		nextButton = new GUIStyle ();
		nextButton.normal.background = (Texture2D) Resources.Load ("UI/btn_next"+language);
		nextButton.active.background = (Texture2D) Resources.Load ("UI/btn_next_pressed"+language);
		
		quitButton = new GUIStyle ();
		quitButton.normal.background = (Texture2D) Resources.Load ("UI/btn_menu"+language);
		quitButton.active.background = (Texture2D) Resources.Load ("UI/btn_menu_pressed"+language);

		guessInputButton = new GUIStyle ();
		guessInputButton.normal.background = (Texture2D) Resources.Load ("UI/btn_guessInput"+language);
		guessInputButton.active.background = (Texture2D) Resources.Load ("UI/btn_guessInput_pressed"+language);

		closeButton = new GUIStyle ();
		closeButton.normal.background = (Texture2D) Resources.Load ("UI/btn_close"+language);
		closeButton.active.background = (Texture2D) Resources.Load ("UI/btn_close_pressed"+language);

		textFieldStyle = new GUIStyle ();
		textFieldStyle.normal.background = (Texture2D)Resources.Load ("UI/text_field");
		textFieldStyle.font = (Font)Resources.Load ("Fonts/AdobeArabic");
		textFieldStyle.alignment = TextAnchor.MiddleCenter;
		// Horizontal text padding scales with the screen: 10 × sizeFactor, rounded, so a factor of
		// 1.5 gives 15 pixels.
		var padding = Mathf.RoundToInt (10 * sizeFactor);
		textFieldStyle.padding = new RectOffset(padding, padding, 0, 0);

		playerScoreStyle = new GUIStyle ();
		playerScoreStyle.normal.background = (Texture2D)Resources.Load("UI/score_bg");
		playerScoreStyle.font = (Font)Resources.Load ("Fonts/default");
		playerScoreStyle.alignment = TextAnchor.MiddleCenter;
		playerScoreStyle.normal.textColor = Color.white;

		picNameStyle = new GUIStyle ();
		picNameStyle.font = (Font)Resources.Load ("Fonts/large"+language);
		picNameStyle.alignment = TextAnchor.MiddleCenter;
		
		life = (Texture2D)Resources.Load ("UI/heart");
		progressBarBg = (Texture2D)Resources.Load ("UI/progress_bar_bg");
		progressBarEmpty = (Texture2D)Resources.Load ("UI/progress_unfilled");
		progressBarFull = (Texture2D)Resources.Load ("UI/progress_filled");
		targetProgressMarker = (Texture2D)Resources.Load ("UI/progress_limit");
		#endregion

		#region Picture Configuration
		// The first element is both the resource name of the picture texture and, parsed as an
		// integer, the id later marked as guessed. The second element is the answer.
		string[] picData = GameData.GetNextPicture ();
		GameObject picture = GameObject.Find ("Picture");
		if (picture) {
			picture.renderer.material.mainTexture = (Texture2D)Resources.Load("Pictures/"+picData[0]);
		}
		picToGuess = int.Parse(picData[0]);
		nameToGuess = picData[1];

		// Arabic names are reshaped only for display. matchUserGuess compares against the raw
		// nameToGuess.
		if("_ar".Equals(language)){
			picNameForDisplay = UnityArabicSupport.ArabicFixer.Fix(nameToGuess);
		}
		else{
			picNameForDisplay = nameToGuess;
		}
		#endregion

		// Webs begin after resumeGame has reset the time scale to 1. bgMusic must already exist
		// because CreateWeb plays sounds through it.
		InvokeRepeating ("CreateWeb", 0f, webRepeatTime);
		
		resumeGame ();

		GameGUI.instantiate ();

		if( (bool) GameData.Settings()["music"] )
			bgMusic.Play ();

		AdsObserver.ShowAndroidAd();
	}

	#endregion

	#region UnityEngine Methods

	void Update () {

		// Not during the celebration, whose scaled wait would never end at time scale 0.
		if (Input.GetKeyDown (KeyCode.Escape) && !isCelebrationActive) {
			pauseGame ();
		}

		// CleanUp -- Stop CreateWeb call if game finished
		if (hasWon || hasLost || isCelebrationActive) {
			// Called every frame once the game is over or the celebration starts. It keeps new
			// webs from spawning over the end screens.
			CancelInvoke("CreateWeb");
		}
		
		// hasWon is set at the top of OnUserWinsRoutine before its first yield, so StartCoroutine
		// has already set it by the next frame. The routine therefore starts only once.
		if (PercentageCompleted >= targetProgress && !hasWon) {
			StartCoroutine ("OnUserWinsRoutine");
		}
	}

	public Vector2 getBigEnemyPosition ()
	{
		if (bigEnemy == null) {
			// Off-field position returned when the big enemy has been destroyed. CreateWeb would
			// then place its web there.
			return new Vector2 (-100, -100);
		}
		return new Vector2 (bigEnemy.transform.position.x, bigEnemy.transform.position.y);
	}

	public Vector2[] getSmallEnemyPositions ()
	{
		// Entries for destroyed enemies are left as Vector2.zero, so callers cannot tell a missing
		// enemy from one at the origin.
		Vector2[] smallEnemyPositions = new Vector2[smallEnemies.Length];
		for (int i = 0; i < smallEnemyPositions.Length; i++) {
			if (smallEnemies [i] != null) {
				smallEnemyPositions [i] = new Vector2 (smallEnemies [i].transform.position.x, smallEnemies [i].transform.position.y);
			}
		}
		return smallEnemyPositions;
	}

	public Vector2[] getHurdlesPositions ()
	{
		Vector2[] hurdlesPositions = new Vector2[hurdles.Length];
		for (int i = 0; i < hurdlesPositions.Length; i++) {
			if (hurdles [i] != null) {
				hurdlesPositions [i] = new Vector2 (hurdles [i].transform.position.x, hurdles [i].transform.position.y);
			}
		}
		return hurdlesPositions;
	}
	#endregion

	#region Custom Methods

	private void CreateWeb ()
	{
		// The first call, made at time 0 by InvokeRepeating, only clears the flag.
		if (isCreateWebFirstRun) {
			isCreateWebFirstRun = false;
			return;
		}
		Vector2 bigEnemyPosition = getBigEnemyPosition ();
		GameObject web = (GameObject) Instantiate (enemyWeb);
		// Webs sit at z 3, between the collidable blocks at z 1 and the visible blocks at z 4.
		web.transform.position = new Vector3(bigEnemyPosition.x, bigEnemyPosition.y, 3);
		AudioClip sound = (AudioClip) Resources.Load ("Sounds/web");
		if (isSoundsEnabled) {
			bgMusic.PlayOneShot (sound);
		}
		Destroy (web, webDuration);
	}

	public Vector2[] getWebPositions ()
	{
		// Collects every live object tagged Web, including those spawned by CreateWeb, that has
		// not yet been destroyed.
		GameObject[] webs = GameObject.FindGameObjectsWithTag ("Web");
		Vector2[] webPositions = new Vector2[webs.Length];
		for (int i = 0; i < webPositions.Length; i++) {
			if (webs [i] != null) {
				webPositions [i] = new Vector2 (webs [i].transform.position.x, webs [i].transform.position.y);
			}
		}
		return webPositions;
	}

	private IEnumerator OnUserWinsRoutine ()
	{
		// Set before anything else so that Update does not start this routine a second time.
		hasWon = true;

		bgMusic.Stop ();
		if (isSoundsEnabled) {
			AudioClip sound = (AudioClip) Resources.Load ("Sounds/level_win");
			bgMusic.PlayOneShot (sound);
		}

		if (!isCelebrationActive) {
			// pauseGame sets IsGamePaused and lowers the music. The time scale is then forced back
			// to 1, so the blasts animate and the 5-second WaitForSeconds below, which runs on
			// scaled time, can finish.
			pauseGame ();

			Time.timeScale = 1; // Override to let explosion animate.

			if (bigEnemy != null && bigEnemy.active) {
				Instantiate (enemyBlast, bigEnemy.transform.position, Quaternion.identity);
				Destroy (bigEnemy);
			}
			foreach (var smallEnemy in smallEnemies) {
				if (smallEnemy != null && smallEnemy.active) {
					Instantiate (enemyBlast, smallEnemy.transform.position, Quaternion.identity);
					Destroy (smallEnemy);
				}
			}
			GameObject[] webs = GameObject.FindGameObjectsWithTag ("Web");
			if (webs != null && webs.Length > 0) {
				foreach (var web in webs) {
					Destroy (web);
				}
			}
			foreach (var hurdle in hurdles) {
				if (hurdle != null && hurdle.active) {
					Instantiate (enemyBlast, hurdle.transform.position, Quaternion.identity);
					Destroy (hurdle);
					// Marking the destroyed hurdle inactive lets the following index loop skip it.
					hurdle.active = false;
				}
			}
			// Hurdles destroyed by the loop above stay until the end of the frame, but inactive, so
			// this pass does not blast them again.
			for (int i = 0; i < hurdles.Length; i++) {
				GameObject hurdle = hurdles [i];
				if (hurdle != null && hurdle.active) {
					Instantiate (enemyBlast, hurdle.transform.position, Quaternion.identity);
					Destroy (hurdle);
				}
			}

			// Removes every object tagged Block once the level is won.
			GameObject[] gos = GameObject.FindGameObjectsWithTag ("Block");
			for (int i = 0; i < gos.Length; i++) {
				Destroy (gos [i]);
			}

			// While this is true, OnGUI hides both the win popup and the pause popup, and Update
			// ignores Escape.
			isCelebrationActive = true;
			Instantiate (celebrationPrefab);
		}

		yield return new WaitForSeconds (5.0f);

		SetScoreAndLevel ();

		GameData.MarkPictureAsGuessed (picToGuess);
		GameData.submitScoreInGameCenter (GameData.CurrentStage);

		int total = GameData.LevelsCount (GameData.CurrentStage);
		int currentLevel = int.Parse (GameData.CurrentLevel);
		if (currentLevel < total) {
			// For example, level 3 of 10 in stage 1 gives "LevelScene 1_4". On the last level
			// nextLevelName stays null, so the win popup offers only a quit button that leads to
			// StagesScene.
			nextLevelName = "LevelScene " + GameData.CurrentStage + "_" + (++currentLevel);
		}

		// Clearing this flag lets OnGUI show the win popup on its next call.
		isCelebrationActive = false;
		StopCoroutine ("OnUserWinsRoutine");
	}

	private void SetScoreAndLevel ()
	{
		long savedScore = 0;
		// Saved scores are strings keyed by level. A missing table or entry counts as 0, so any
		// positive score is stored the first time.
		Hashtable levelScores = GameData.LevelScores (GameData.CurrentStage);
		if (levelScores != null) {
			var score = (string)levelScores [GameData.CurrentLevel];
			if (score != null) {
				savedScore = long.Parse (score);
			}
		}

		if (this.playerScore > savedScore) {
			GameData.SetScore (GameData.CurrentStage, GameData.CurrentLevel, this.playerScore + string.Empty);
		}
		
		int currLvl = int.Parse (GameData.CurrentLevel);
		// Unlocks the level numbered one above the current one, so level "3" unlocks "4".
		GameData.UnlockLevel (GameData.CurrentStage, (++currLvl) + string.Empty);
	}

	public void CalculateScore (int noOfBlocks, int smallEnemyCount)
	{
		int totalBlocks = MeshClass.grid.Length;
		// The division is integer, so the percent is truncated before RoundToInt. With 57 blocks
		// out of 1000 the result is 5700/1000 = 5, which qualifies.
		float percCleared = Mathf.RoundToInt (100 * noOfBlocks / totalBlocks);
		// Two qualifying clears in a row earn 5000 on the second and on each one after it. A clear
		// below the minimum resets the chain.
		if (percCleared >= MIN_AREA_FOR_BONUS) {
			if (lastClearTime > 0.0f) {
				playerScore += 5000;
				lastClearTime = Time.time;
			} else {
				lastClearTime = Time.time;
			}
		} else {
			lastClearTime = 0.0f;
		}

		// Example: 57 blocks, one small enemy and a qualifying clear right before this one give
		// 5000 + 2850 + 5000 = 12850 points.
		playerScore += noOfBlocks * 50;
		playerScore += smallEnemyCount * 5000;

	}

	public void CalculateGuessScore ()
	{
		// Guessing earlier pays more: at 40% complete the guess earns 60 × 700 = 42000, plus 3000
		// for each active small enemy and 2000 for each active hurdle.
		int factor = 100 - PercentageCompleted;
		playerScore += factor * 700;

		foreach (var smallEnemy in smallEnemies) {
			if (smallEnemy != null && smallEnemy.active) {
				playerScore += 3000;
			}
		}
		
		foreach (var hurdle in hurdles) {
			if (hurdle != null && hurdle.active) {
				playerScore += 2000;
			}
		}
	}

	#endregion

	#region UI

	void OnGUI ()
	{
		// isPopupActive is set by _ShowPopup and cleared in the final else branch, so HUD buttons
		// follow the popup state of the previous OnGUI call.
		GUI.enabled = !isPopupActive;
		
		// -------------- Pause Button -------------
		float pauseBtnWidth = 82 * sizeFactor, pauseBtnHeight = 88 * sizeFactor;
		Rect pauseBtnRect = new Rect (Screen.width - pauseBtnWidth - (10 * sizeFactor), 14 * sizeFactor, pauseBtnWidth, pauseBtnHeight);
		if (GameGUI.SoundButton (pauseBtnRect, string.Empty, pauseButton)) {
			if (!IsGamePaused) {
				pauseGame ();
			}
		}
		// ----------- End of Pause Button ---------------
		
		// -------------- Guess Button -------------
		float guessBtnWidth = 83 * sizeFactor, guessBtnHeight = 88 * sizeFactor;
		// Sits to the left of the pause button, with an 8-unit gap.
		Rect guessBtnRect = new Rect (pauseBtnRect.x - guessBtnWidth - (8 * sizeFactor), 14 * sizeFactor, guessBtnWidth, guessBtnHeight);
		if (GameGUI.SoundButton (guessBtnRect, string.Empty, guessButton)) {
			if (!IsGamePaused) {
				pauseGame ();
				isInGuessMode = true;
			}
		}
		// ----------- End of Guess Button ---------------
		// -------------- Lives Display -------------
		float lifeW = 30 * sizeFactor, lifeH = 28 * sizeFactor;
		// Draws one heart per life, left to right. No hearts are drawn when Lives is zero or
		// below.
		for (int i = 0; i < this.Lives; i++) {
			float posX = 35*sizeFactor + lifeW * i;
			Rect lifeImageRect = new Rect (posX, 24 * sizeFactor, lifeW, lifeH);
			GUI.DrawTexture (lifeImageRect, life);
		}
		// ----------- End of Lives ---------------
		
		GUIStyle progressBarStyle = new GUIStyle ();
		progressBarStyle.padding = new RectOffset (0, 0, 0, 0);
		
		// -------------- Progress Bar Background ---------------
		float progressPosX = 8 * sizeFactor;
		float progressPosY = 62 * sizeFactor;
		float progressWidth = 252 * sizeFactor;
		float progressHeight = 25 * sizeFactor;
		Rect progressBarBgRect = new Rect (progressPosX, progressPosY, progressWidth, progressHeight);
		GUI.DrawTexture (progressBarBgRect, progressBarBg);
		// -------------- End of Progress Bar Background ---------------
		
		// -------------- Progress Bar ---------------
		float barPosX = 20 * sizeFactor;
		float barWidth = 247 * sizeFactor;
		float barHeight = 14 * sizeFactor;
		GUI.BeginGroup (new Rect (barPosX, 66 * sizeFactor, barWidth, barHeight));
		GUI.Box (new Rect (0, 0, barWidth, barHeight), progressBarEmpty, progressBarStyle);
		
		// The clipping group shows the filled texture over the part of the bar that remains, so
		// the fill shrinks as completion grows. At 30% complete, 70% of barWidth is drawn.
		GUI.BeginGroup (new Rect (0, 0, barWidth * (100 - PercentageCompleted) / 100, barHeight));
		GUI.Box (new Rect (0, 0, barWidth, barHeight), progressBarFull, progressBarStyle);
		GUI.EndGroup ();
		
		GUI.EndGroup ();
		
		// ----------- Progress Limit ------------
		float limitPosX = ((100 - targetProgress) * barWidth / 100) + (barPosX);
		float limitWidth = 15 * sizeFactor;
		float limitHeight = 12 * sizeFactor;
		Rect limitRect = new Rect (limitPosX - (limitWidth / 1.5f), (66 * sizeFactor), limitWidth, limitHeight);
		GUI.DrawTexture (limitRect, targetProgressMarker, ScaleMode.ScaleToFit, true);
		// -------------- End of Progress Bar ---------------
		
		// ----------------- Player Score --------------------
		float scoreWidth = 142 * sizeFactor, scoreHeight = 53 * sizeFactor;
		Rect playerScoreRect = new Rect (Screen.width / 2 - scoreWidth / 2 + (38 * sizeFactor), (36 * sizeFactor), scoreWidth, scoreHeight);
		
		// A button is used only to show the score over playerScoreStyle's background. Its click
		// result is ignored.
		GUI.Button (playerScoreRect, this.playerScore + string.Empty, playerScoreStyle);
		// ----------- End of Player Score ---------------
		
		string nextLevelToQuit = "LevelSelectionScene";
		
		// Re-enabled so that popup buttons stay clickable while the HUD above is disabled.
		GUI.enabled = true;
		// Branch order sets priority: win, then loss, then guess, then plain pause. Only one popup
		// is drawn per call.
		if (hasWon && !isCelebrationActive) {
			showWinPopup();
			
			float posXNextQuit = 0;
			float nextQuitButtonWidth = 93 * sizeFactor;
			
			if (this.nextLevelName != null) {
				float nextBtnWidth = 93 * sizeFactor;
				Rect nextBtnRect = new Rect (Screen.width / 2 - nextBtnWidth - (15 * sizeFactor), (Screen.height / 2), nextBtnWidth, nextBtnWidth);
				if (GameGUI.SoundButton (nextBtnRect, string.Empty, nextButton)) {
					resumeGame ();
					int level = int.Parse (GameData.CurrentLevel);
					// GameData.CurrentLevel is advanced before the next scene loads.
					GameData.CurrentLevel = (++level) + string.Empty;
					StartCoroutine ("LoadLevelWithProgress", this.nextLevelName);
				}
				posXNextQuit = Screen.width / 2 + (15 * sizeFactor);
			} else {
				posXNextQuit = Screen.width / 2 - nextQuitButtonWidth / 2;
				nextLevelToQuit = "StagesScene";
				
			}
			
			// ----------- Quit Button ---------------
			Rect quitBtnRect = new Rect (posXNextQuit, (Screen.height / 2), nextQuitButtonWidth, nextQuitButtonWidth);
			if (GameGUI.SoundButton (quitBtnRect, string.Empty, quitButton)) {
				StartCoroutine ("LoadLevelWithProgress", nextLevelToQuit);
			}
			// ----------- End of Quit Button ---------------
		} else if (hasLost) {
			showLosePopup();
			
			// ----------- Retry Button ---------------
			float retryBtnWidth = 93 * sizeFactor;
			Rect retryBtnRect = new Rect (Screen.width / 2 - retryBtnWidth - (15 * sizeFactor), (Screen.height / 2), retryBtnWidth, retryBtnWidth);
			if (GameGUI.SoundButton (retryBtnRect, string.Empty, retryButton)) {
				resumeGame ();
				// Retry reloads the currently loaded scene by name.
				StartCoroutine ("LoadLevelWithProgress", Application.loadedLevelName);
			}
			// ----------- End of Retry Button ---------------
			
			// ----------- Quit Button ---------------
			float quitBtnWidth = 93 * sizeFactor;
			Rect quitBtnRect = new Rect (Screen.width / 2 + (15 * sizeFactor), (Screen.height / 2), quitBtnWidth, quitBtnWidth);
			if (GameGUI.SoundButton (quitBtnRect, string.Empty, quitButton)) {
				StartCoroutine ("LoadLevelWithProgress", nextLevelToQuit);
			}
			// ----------- End of Quit Button ---------------
		} else if (isInGuessMode) {
			showGuessPopup();
			
			float textBoxWidth = 299 * sizeFactor;
			float textBoxHeight = 50 * sizeFactor;
			Rect textBoxRect = new Rect(Screen.width /2 - textBoxWidth/2, Screen.height / 2 - (80 * sizeFactor), textBoxWidth, textBoxHeight);
			
			GUI.SetNextControlName ("UserGuess");
			// Input is capped at 25 characters and uppercased on every call. Focus is forced back
			// to the field each time, so it keeps the keyboard while the guess popup is open.
			userInput = GUI.TextField (textBoxRect, userInput, 25, textFieldStyle).ToUpper();
			GUI.SetNextControlName (string.Empty);
			GUI.FocusControl ("UserGuess");
			
			// ------------ Guess Button ------------
			float guessInputBtnWidth = 93 * sizeFactor;
			Rect guessInputBtnRect = new Rect(Screen.width /2 - guessInputBtnWidth - (15 * sizeFactor), Screen.height / 2, guessInputBtnWidth, guessInputBtnWidth);
			if (GameGUI.SoundButton (guessInputBtnRect, string.Empty, guessInputButton)) {
				// Resuming happens before matching, so a wrong guess that costs the last life
				// still leaves the game paused through the Lives setter.
				resumeGame();
				matchUserGuess();
				
				isInGuessMode = false;
			}
			// ------------ End of Guess Button ------------
			
			
			// ----------- Close Button ---------------
			float closeBtnWidth = 93 * sizeFactor;
			Rect closeBtnRect = new Rect (Screen.width / 2 + (15 * sizeFactor), (Screen.height / 2), closeBtnWidth, closeBtnWidth);
			if (GameGUI.SoundButton (closeBtnRect, string.Empty, closeButton)) {
				isInGuessMode = false;
				userInput = string.Empty;
				resumeGame();
			}
			// ----------- End of Close Button ---------------
		} else if (IsGamePaused && !isCelebrationActive) {
			showPausedPopup();
			
			// ----------- Resume Button ---------------
			float resumeBtnWidth = 93 * sizeFactor;
			Rect resumeBtnRect = new Rect (Screen.width / 2 - resumeBtnWidth - (15 * sizeFactor), (Screen.height / 2), resumeBtnWidth, resumeBtnWidth);
			if (GameGUI.SoundButton (resumeBtnRect, string.Empty, resumeButton)) {
				resumeGame ();
			}
			// ----------- End of Resume Button ---------------
			
			// ----------- Quit Button ---------------
			float quitBtnWidth = 93 * sizeFactor;
			Rect quitBtnRect = new Rect (Screen.width / 2 + (15 * sizeFactor), (Screen.height / 2), quitBtnWidth, quitBtnWidth);
			if (GameGUI.SoundButton (quitBtnRect, string.Empty, quitButton)) {
				StartCoroutine ("LoadLevelWithProgress", nextLevelToQuit);
			}
			// ----------- End of Quit Button ---------------
		} else {
			isPopupActive = false;
		}

		if (hasWon) {
			// The name is drawn twice, a dark copy offset by 5 × sizeFactor and then a white copy
			// on top, which gives a drop shadow.
			Rect picNameRect = new Rect(0, playerScoreRect.y + scoreHeight + 40*sizeFactor, Screen.width, 100f * sizeFactor);
			Rect picNameRect2 = new Rect(picNameRect.x + 5 * sizeFactor, picNameRect.y + 5 * sizeFactor, picNameRect.width, picNameRect.height);
			picNameStyle.normal.textColor = new Color(0.2f, 0.2f, 0.2f, 1);
			GUI.Label (picNameRect2, this.picNameForDisplay, picNameStyle);
			picNameStyle.normal.textColor = Color.white;
			GUI.Label (picNameRect, this.picNameForDisplay, picNameStyle);
		}
		
		// Stays visible until the asynchronous load in LoadLevelWithProgress reports done.
		if (loadLevelTask != null && !loadLevelTask.isDone) {
			ShowLoadingView ();
		}
	}

	private void showPausedPopup()
	{
		// --- Paused Popup ------------
		Texture popupBackground = (Texture)Resources.Load ("UI/popup_paused" + language);
		_ShowPopup (popupBackground);
	}

	private void showWinPopup()
	{
		// --- Win Popup ------------
		Texture popupBackground = (Texture)Resources.Load ("UI/popup_win" + language);
		_ShowPopup (popupBackground);
	}
	
	private void showLosePopup()
	{
		// --- Lose Popup ------------
		Texture popupBackground = (Texture)Resources.Load ("UI/popup_lose" + language);
		_ShowPopup (popupBackground);
	}

	private void showGuessPopup()
	{
		// --- Guess Popup ------------
		Texture popupBackground = (Texture)Resources.Load ("UI/popup_guess" + language);
		_ShowPopup (popupBackground);
	}

	private void _ShowPopup(Texture popupBg)
	{
		// The overlay texture is rebuilt every frame while a popup is visible, and destroyed once drawn.
		Color darkenColor = new Color32(0xff, 0xff, 0xff, 130);
		Texture2D overlayTexture = new Texture2D (1, 1, TextureFormat.ARGB32, true);
		GUIStyle overlayStyle = new GUIStyle();
		overlayTexture.SetPixel (1, 1, darkenColor);
		overlayTexture.Apply ();
		overlayStyle.normal.background = overlayTexture;
		GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty, overlayStyle);
		// The texture is created and destroyed on each call, so none is kept between frames.
		Destroy (overlayTexture);
		
		float popupWidth = 513 * sizeFactor, popupHeight = 769 * sizeFactor;
		Rect popupRect = new Rect (Screen.width / 2 - popupWidth / 2, Screen.height / 2 - popupHeight / 2, popupWidth, popupHeight);
		GUI.DrawTexture (popupRect, popupBg, ScaleMode.StretchToFill, true);
		
		// Read at the top of the next OnGUI call to disable the HUD buttons.
		isPopupActive = true;
	}

	private void pauseGame ()
	{
		Time.timeScale = 0;
		IsGamePaused = true;
		// Music keeps playing at reduced volume while paused.
		bgMusic.volume = 0.4f;
	}

	private void resumeGame ()
	{
		Time.timeScale = 1;
		IsGamePaused = false;
		bgMusic.volume = 1.0f;
	}

	void matchUserGuess() {
		if (userInput != null) {

			// The suffix is empty for English. Lowercasing undoes the field's ToUpper, so English
			// answers match only if stored in lowercase.
			if(string.Empty.Equals(language)){ // If English
				userInput = userInput.ToLower();
			}

			// Both sides are trimmed before comparison, so surrounding spaces never decide the
			// match.
			if (nameToGuess.Trim().Equals(userInput.Trim()) || nameToGuess.Trim().CompareTo(userInput.Trim()) == 0) {
				// The guess score is taken before completion is set to 100, because its bonus
				// depends on the remaining percent. At 100 the next Update starts the win routine.
				CalculateGuessScore ();
				PercentageCompleted = 100;
			} else {
				// An empty guess also lands here and costs a life, because it never matches a
				// non-empty name.
				OnLifeLost();
				if(isSoundsEnabled){
					AudioClip sound = (AudioClip)Resources.Load ("Sounds/wrong_guess");
					bgMusic.PlayOneShot (sound);
				}
			}
		}else{
			OnLifeLost();
		}
		userInput = string.Empty;
	}

	IEnumerator LoadLevelWithProgress(string levelToLoad){
		// Keeping the operation in loadLevelTask lets OnGUI show the loading view until the scene
		// is ready.
		loadLevelTask = Application.LoadLevelAsync(levelToLoad);

		if(loadLevelTask.isDone){
			loadLevelTask = null;
			StopCoroutine ("LoadLevelWithProgress");
		}
		yield return loadLevelTask;
	}

	void ShowLoadingView() {
		// Clearing these flags stops OnGUI from drawing any popup while the loading image is
		// shown.
		IsGamePaused = hasLost = hasWon = false;
		Texture loadingImage = (Texture)Resources.Load ("LoadingAnimation/loading"+language);
		float loadingWidth = 324 * sizeFactor, loadingHeight = 65 * sizeFactor;
		Rect loadingRect = new Rect (Screen.width / 2 - loadingWidth / 2, Screen.height / 2 - loadingHeight / 2, loadingWidth, loadingHeight);
		GUI.DrawTexture (loadingRect, loadingImage);
	}

	public void OnLifeLost(){
		// Goes through the Lives setter, so losing the last life triggers the loss state.
		Lives--;
	}
	#endregion
}
