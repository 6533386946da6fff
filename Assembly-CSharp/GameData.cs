/*
 * Keeps the player's progress (unlocked stages, unlocked levels per stage, level counts, per-level
 * scores and settings) in one static Hashtable. The first Awake loads that table from a file under
 * the persistent data path, or fills it with defaults. The mutating methods change the table and
 * rewrite the whole file. The file holds the table as JSON, a separator, then JSON of one check
 * string per section; on load, each section whose recomputed string differs is replaced with its
 * default. A separate picture pool, built from two comma-separated text resources, hands out
 * random pictures not yet marked guessed. Most accessors return null, zero or empty until Awake
 * has loaded the data.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

public class GameData : MonoBehaviour {
	
	private const string DATA_FILE_NAME = "game_data";
	/// <summary>
	/// ReadDataFromFile passes this string to Regex.Split as a pattern, so any new separator must
	/// contain no regex metacharacters or must be escaped there.
	/// </summary>
	private const string CHECKSUM_SEPARATOR = ":::xz000zx:::";

	/// <summary>
	/// Character i of a section string is XORed with character i modulo the key length, so strings
	/// longer than the key wrap around to its start.
	/// </summary>
	private static char[] XOR_KEY = "mlHFL(#@Mdklpsmfs923uaA>UJAPO#EMd;sdfnglsh394KDGser4zxcv".ToCharArray();

	/// <summary>
	/// Stays null until the first Awake runs; every later Awake sees it set and returns at once, so
	/// the file is read only once per process.
	/// </summary>
	private static Hashtable gameData = null;

	public static bool isDataReady = false;
	public static bool loadIosProducts = true;
	public static bool isGameStarted = false;

	private static string _currentStage;
	public static string CurrentStage{
		set{
			_currentStage = value;
		}get{
			return _currentStage;
		}
	}

	private static string _currentLevel;
	public static string CurrentLevel{
		set{
			_currentLevel = value;
		}get{
			return _currentLevel;
		}
	}

	// pictures
	private static int TOTAL_PICS;
	private static Hashtable pictureNames;
	private static Hashtable pictureNames_arabic;
	private static Hashtable pictureStatus;

	// game center
	private static Hashtable gameCenterIds;

	/// <summary>
	/// Only the first instance to wake loads data and builds the picture pool; others return before
	/// either step.
	/// </summary>
	void Awake(){
		if(gameData != null){
			return;
		}


		gameData = ReadDataFromFile ();
		// A missing or unreadable file gives null, and then the defaults are written to disk right away.
		if(gameData == null){
			SetupDefaultGameData ();
			WriteDataToFile (gameData);
		}
        // Set before the picture setup, so the data accessors already work while setupPictures
        // runs.
        isDataReady = true;

		setupPictures ();
	}

	/// <summary>
	/// Maps ids 1..N to English and Arabic names by the same position, so the Arabic resource needs
	/// at least as many entries as the English one or the indexing fails. It resets every status to
	/// unguessed and rebuilds the Game Center ids; MarkPictureAsGuessed calls it again to restart
	/// the pool.
	/// </summary>
	private static void setupPictures(){
		pictureNames = new Hashtable ();
		pictureNames_arabic = new Hashtable ();

		TextAsset picsEn = (TextAsset) Resources.Load ("Data/pictures_en");
		TextAsset picsAr = (TextAsset) Resources.Load ("Data/pictures_ar");
		// Every comma-separated token becomes a picture, including an empty one left by a trailing
		// comma.
		string[] picsNamesEn= picsEn.text.Split (',');
		string[] picsNamesAr = picsAr.text.Split (',');
		for (int i = 0; i < picsNamesEn.Length; i++) {
			pictureNames.Add (i+1, picsNamesEn[i]);
			pictureNames_arabic.Add (i+1, picsNamesAr[i]);
		}

		pictureStatus = new Hashtable ();
		TOTAL_PICS = pictureNames.Count;
		for (int i = 1; i <= TOTAL_PICS; i++) {
			pictureStatus.Add(i, false);
		}

		// game center stuff
		gameCenterIds = new Hashtable();
		gameCenterIds.Add ("1", "com.example.revealorguess.spiderpack");
		gameCenterIds.Add ("2", "com.example.revealorguess.alienpack");
	}

	public static ArrayList UnlockedStages{
		get{
			if(gameData == null){
				return null;
			}

			return (ArrayList) gameData ["unlocked_stages"];
		}
	}

	/// <summary>
	/// Returns the list of level ids for the stage, or null if that stage has no entry yet.
	/// </summary>
	public static ArrayList UnlockedLevels(string stage){
		if(gameData == null){
			return null;
		}
		
		Hashtable unlockedLevels = (Hashtable) gameData ["unlocked_levels"];
		return (ArrayList) unlockedLevels[stage];
	}

	/// <summary>
	/// Counts are stored as strings and parsed here, e.g. "9" gives 9. A stage missing from
	/// levels_count makes int.Parse receive null and throw.
	/// </summary>
	public static int LevelsCount(string stage){
		if (gameData == null) {
			return 0;
		}

		Hashtable levelsCount = (Hashtable) gameData["levels_count"];

		string levelCount =(string) levelsCount [stage];

		return int.Parse(levelCount);
	}

	public static Hashtable LevelScores(string stage){
		if(gameData == null){
			return null;
		}
		
		Hashtable scores = (Hashtable) gameData["scores"];
		return (Hashtable) scores[stage];
	}

	/// <summary>
	/// Builds a new table each call, so changing it does not touch stored data. Any stored value
	/// other than "off" reads as true.
	/// </summary>
	public static Hashtable Settings(){
		if(gameData == null){
			return null;
		}
		Hashtable s = (Hashtable) gameData ["settings"];
		if (s == null) {
			s = getDefaultSettings();
		}

		Hashtable settings = new Hashtable();
		settings.Add("language", s["language"]);
		settings.Add("music", !("off".Equals(s["music"])));
		settings.Add("sounds", !("off".Equals(s["sounds"])));
		return settings;
	}

	/// <summary>
	/// The file is written only inside UnlockLevel, and only when level 1 is within this stage's
	/// level count.
	/// </summary>
	public static void UnlockStage(string stageId){
		if(gameData != null){
			ArrayList unlockedStages = (ArrayList) gameData["unlocked_stages"];
			if(!unlockedStages.Contains(stageId)){
				unlockedStages.Add(stageId);
			}
			gameData["unlocked_stages"] = unlockedStages;
			
			// unlock level 1 too from this stage
			UnlockLevel(stageId, "1");
		}
	}

	/// <summary>
	/// An empty list is added for an unknown stage before the range check, so it stays in memory
	/// even when the level is rejected. With a count of 9, "5" is added and saved, while "0" and
	/// "10" are ignored; a non-numeric levelId makes int.Parse throw.
	/// </summary>
	public static void UnlockLevel(string stageId, string levelId){
		if(gameData != null){
			Hashtable unlockedLevels = (Hashtable) gameData["unlocked_levels"];
			ArrayList levelsList = (ArrayList) unlockedLevels[stageId];
			if(levelsList == null){
				levelsList = new ArrayList();
				unlockedLevels.Add(stageId, levelsList);
			}

			int level = int.Parse(levelId);
			int levelsCount = LevelsCount(stageId);
			if(level > 0 && level <= levelsCount){
				if(!levelsList.Contains(levelId)){
					levelsList.Add(levelId);
				}
				gameData["unlocked_levels"] = unlockedLevels;
				
				WriteDataToFile(gameData);
			}
		}
	}

	/// <summary>
	/// Overwrites any earlier score for the level without comparing values; scores are kept as
	/// strings.
	/// </summary>
	public static void SetScore(string stage, string level, string score){
		if(gameData != null){
			Hashtable scores = (Hashtable) gameData["scores"];
			Hashtable stages = (Hashtable) scores[stage];
			if(stages == null){
				stages = new Hashtable();
				scores.Add(stage, stages);
			}

			if(stages.Contains(level)){
				stages[level] = score;
			}else{
				stages.Add(level, score);
			}

			gameData ["scores"] = scores;
			
			WriteDataToFile(gameData);
		}
	}
		
	/// <summary>
	/// Sends the total of the stage's best level scores to its Game Center leaderboard.
	/// </summary>
	public static void submitScoreInGameCenter(string stage){
		// gameCenterIds is built in setupPictures, so this needs Awake to have run first.
		Hashtable scores = LevelScores(stage);
		if(scores == null || scores.Count == 0 || !gameCenterIds.Contains(stage)){
			return;
		}

		long total = 0;
		foreach (DictionaryEntry item in scores) {
			// Each stored score is parsed as a long, e.g. "120" and "80" give a total of 200, sent
			// as "200".
			total += long.Parse(item.Value.ToString());
		}
		IosWrapper.UpdateScoreInGC((string) gameCenterIds[stage], total + string.Empty);
	}

	/// <summary>
	/// The data must hold all five sections with the types createDataChecksum casts to, or the
	/// checksum step fails before anything is written.
	/// </summary>
	public static void WriteDataToFile(Hashtable data){
		string filepath = Application.persistentDataPath + "/"+DATA_FILE_NAME;
		
		if(!File.Exists(filepath)){
			FileStream fileStream = File.Create(filepath);
			fileStream.Close();
		}
		
		// write game data
		string encodedData = MiniJSON.JsonEncode(data);
		// create checksum
		Hashtable checksumData = createDataChecksum (data);

		string encodedChecksumData = MiniJSON.JsonEncode (checksumData);

		// CreateText replaces any existing contents, so the file holds only the latest snapshot.
		StreamWriter sw = File.CreateText (filepath);
		sw.Write(encodedData + CHECKSUM_SEPARATOR + encodedChecksumData);
		sw.Flush ();
		sw.Close ();
	}
	
	/// <summary>
	/// Returns null when the file does not exist, or when it has no separator or a part that is not
	/// JSON (a truncated write), so that Awake writes the defaults.
	/// </summary>
	public static Hashtable ReadDataFromFile(){
		Hashtable data = null;
		
		string filepath = Application.persistentDataPath + "/"+DATA_FILE_NAME;
		if(!File.Exists(filepath)){
			return null;
		}
		
		string readData = File.ReadAllText (filepath);
		if (readData != null) {
			string[] readDataParts = Regex.Split(readData, CHECKSUM_SEPARATOR);
			string realData = readDataParts[0];
			string checksumData = readDataParts.Length > 1 ? readDataParts[1] : string.Empty;
			
			// verify if data has been tempered
			data = (Hashtable) MiniJSON.JsonDecode(realData);
			Hashtable checksums = (Hashtable) MiniJSON.JsonDecode(checksumData);
			if (data == null || checksums == null) {
				return null;
			}
			
			// Replaces mismatched sections in place; the repaired data reaches disk only on the
			// next write.
			verifyDataIntegrity(data, checksums);
		}
		
		return data;
	}

	/// <summary>
	/// Flattens each section into one string by joining keys and values in Hashtable enumeration
	/// order, then transforms it. verifyDataIntegrity repeats the same flattening, so both must
	/// change together or every load will reset sections.
	/// </summary>
	private static Hashtable createDataChecksum(Hashtable data){
		Hashtable checksumData = new Hashtable ();

		ArrayList unlocked_stages = (ArrayList) data ["unlocked_stages"];
		string unlocked_stages_data = string.Empty;
		foreach (string s in unlocked_stages) {
			unlocked_stages_data += s;
		}
		checksumData.Add ("unlocked_stages", calculateChecksumOnString(unlocked_stages_data));

		Hashtable levels_count = (Hashtable)data ["levels_count"];
		string levels_count_data = string.Empty;
		foreach (DictionaryEntry item in levels_count) {
			levels_count_data += item.Key.ToString() + item.Value.ToString();
		}
		checksumData.Add ("levels_count", calculateChecksumOnString(levels_count_data));

		Hashtable unlocked_levels = (Hashtable) data ["unlocked_levels"];
		string unlocked_levels_data = string.Empty;
		foreach (DictionaryEntry item in unlocked_levels) {
			// Looks the stage list up again by the string form of the key; this matches item.Value
			// while stage keys are strings.
			ArrayList unlocked_levels_in_stage = (ArrayList)unlocked_levels [item.Key.ToString ()];
			unlocked_levels_data += item.Key.ToString();
			foreach (string s in unlocked_levels_in_stage) {
				unlocked_levels_data += s;
			}
		}
		checksumData.Add ("unlocked_levels", calculateChecksumOnString (unlocked_levels_data));

		Hashtable scores = (Hashtable)data ["scores"];
		string scores_data = string.Empty;
		foreach (DictionaryEntry item in scores) {
			Hashtable scores_in_stage = (Hashtable)scores [item.Key.ToString ()];
			scores_data += item.Key.ToString();
			foreach (DictionaryEntry score_in_level in scores_in_stage) {
				scores_data += score_in_level.Key.ToString() + score_in_level.Value.ToString();
			}
		}
		checksumData.Add ("scores", calculateChecksumOnString (scores_data));

		Hashtable settings = (Hashtable) data ["settings"];
		string settings_data = string.Empty;
		foreach (DictionaryEntry item in settings) {
			settings_data += item.Key.ToString() + item.Value.ToString();
		}
		checksumData.Add ("settings", calculateChecksumOnString (settings_data));

		return checksumData;
	}

	/// <summary>
	/// Appends the decimal value of each character code XORed with the key character, with no
	/// separators, e.g. codes 49 and 50 give "3". An empty input gives an empty result.
	/// </summary>
	private static string calculateChecksumOnString(string str){
		int keyLen = XOR_KEY.Length;
		char[] string_chars = str.ToCharArray ();
		string result = string.Empty;
		for (int i=0; i<str.Length; i++) {
			result += ((uint)(string_chars[i]) ^ (uint)(XOR_KEY[i%keyLen]));
		}
		return result;
	}

	/// <summary>
	/// Recomputes each section's string exactly as createDataChecksum does. On a mismatch, or a
	/// missing stored value, stages reset to "1", counts and unlocked levels to defaults, scores to
	/// empty and settings to system-language defaults.
	/// </summary>
	private static void verifyDataIntegrity(Hashtable data, Hashtable checksums){
		ArrayList unlocked_stages = (ArrayList) data ["unlocked_stages"];
		string unlocked_stages_data = string.Empty;
		foreach (string s in unlocked_stages) {
			unlocked_stages_data += s;
		}
		string unlocked_stages_cs = calculateChecksumOnString (unlocked_stages_data);
		if (!unlocked_stages_cs.Equals (checksums ["unlocked_stages"])) {
			data ["unlocked_stages"] = getDefaultStages ();
		}

		Hashtable levels_count = (Hashtable)data ["levels_count"];
		string levels_count_data = string.Empty;
		foreach (DictionaryEntry item in levels_count) {
			levels_count_data += item.Key.ToString() + item.Value.ToString();
		}
		string levels_count_cs = calculateChecksumOnString (levels_count_data);
		if (!levels_count_cs.Equals (checksums ["levels_count"])) {
			data ["levels_count"] = getDefaultLevelsCount ();
		}

		Hashtable unlocked_levels = (Hashtable) data ["unlocked_levels"];
		string unlocked_levels_data = string.Empty;
		foreach (DictionaryEntry item in unlocked_levels) {
			ArrayList unlocked_levels_in_stage = (ArrayList)unlocked_levels [item.Key.ToString ()];
			unlocked_levels_data += item.Key.ToString();
			foreach (string s in unlocked_levels_in_stage) {
				unlocked_levels_data += s;
			}
		}
		string unlocked_levels_cs = calculateChecksumOnString (unlocked_levels_data);
		if (!unlocked_levels_cs.Equals (checksums ["unlocked_levels"])) {
			data ["unlocked_levels"] = getDefaultLevels ();
		}

		Hashtable scores = (Hashtable)data ["scores"];
		string scores_data = string.Empty;
		foreach (DictionaryEntry item in scores) {
			Hashtable scores_in_stage = (Hashtable)scores [item.Key.ToString ()];
			scores_data += item.Key.ToString();
			foreach (DictionaryEntry score_in_level in scores_in_stage) {
				scores_data += score_in_level.Key.ToString() + score_in_level.Value.ToString();
			}
		}
		string scores_cs = calculateChecksumOnString (scores_data);
		if (!scores_cs.Equals (checksums ["scores"])) {
			data ["scores"] = new Hashtable ();
		}

		Hashtable settings = (Hashtable) data ["settings"];
		string settings_data = string.Empty;
		foreach (DictionaryEntry item in settings) {
			settings_data += item.Key.ToString() + item.Value.ToString();
		}
		string settings_cs = calculateChecksumOnString (settings_data);
		if (!settings_cs.Equals (checksums ["settings"])) {
			data ["settings"] = getDefaultSettings ();
		}
	}

	/// <summary>
	/// Assigns the static table directly; Awake then writes it to disk.
	/// </summary>
	private static void SetupDefaultGameData(){
		gameData = new Hashtable ();

		// stages
		gameData.Add ("unlocked_stages", getDefaultStages());

		// level info
		gameData.Add ("levels_count", getDefaultLevelsCount());

		// unlocked levels
		gameData.Add ("unlocked_levels", getDefaultLevels());
		
		// scores
		gameData.Add ("scores", new Hashtable ());

		// settings
		gameData.Add ("settings", getDefaultSettings());
	}

	private static ArrayList getDefaultStages(){
		// stages
		ArrayList unlocked_stages = new ArrayList ();
		unlocked_stages.Add ("1");
		return unlocked_stages;
	}

	/// <summary>
	/// Counts are strings because LevelsCount casts the value to string before parsing it.
	/// </summary>
	private static Hashtable getDefaultLevelsCount(){
		// level info
		Hashtable levels_count = new Hashtable();
		levels_count.Add ("1", "9");
		levels_count.Add ("2", "9");
		return levels_count;
	}

	private static Hashtable getDefaultLevels(){
		// unlocked levels
		ArrayList levels_of_stage_1 = new ArrayList ();
		levels_of_stage_1.Add ("1");
		
		Hashtable unlocked_levels = new Hashtable ();
		unlocked_levels.Add ("1", levels_of_stage_1);
		return unlocked_levels;
	}

	/// <summary>
	/// Picks Arabic when the system language name contains "arabic" in any case, otherwise English.
	/// </summary>
	private static Hashtable getDefaultSettings(){
		Hashtable settings = new Hashtable ();
		string language = "english";
		string systemLanguage = Application.systemLanguage.ToString ();
		if(systemLanguage.ToLower().Contains("arabic"))
			language = "arabic";
			
		settings.Add ("language", language);
		settings.Add ("music", "on");
		settings.Add ("sounds", "on");
		return settings;
	}

	/// <summary>
	/// Returns [id, name] with the name in the stored language, or two nulls before data is loaded.
	/// Random.Range with int bounds excludes the upper one, so ids fall in 1..TOTAL_PICS; it keeps
	/// drawing until it hits an unguessed id.
	/// </summary>
	public static string[] GetNextPicture(){
		string[] picInfo = new string[2];
		if (gameData == null) {
			return picInfo;
		}

		int id = 0;
		while (true) {
			id = Random.Range (1, TOTAL_PICS + 1);
			bool status = (bool)pictureStatus [id];
			if(!status)
				break;
		}
		picInfo [0] = id + "";
		Hashtable settings = (Hashtable) gameData ["settings"];
		if (settings != null && "arabic".Equals(settings["language"].ToString())) {
			picInfo [1] = pictureNames_arabic [id].ToString ();
		} else {
			picInfo [1] = pictureNames [id].ToString ();
		}
		return picInfo;
	}

	/// <summary>
	/// When this mark makes every picture guessed, setupPictures resets all statuses, so later
	/// GetNextPicture calls find unguessed ids again.
	/// </summary>
	public static void MarkPictureAsGuessed(int picId){
		pictureStatus [picId] = true;

		int count = 0;
		for (int i = 1; i <= TOTAL_PICS; i++) {
			if((bool)pictureStatus[i])
				count++;
		}

		if (count == TOTAL_PICS) {
			setupPictures();
		}
	}
	
	/// <summary>
	/// Returns "_ar" for Arabic and an empty string otherwise, including before data is loaded.
	/// </summary>
	public static string LanguageSuffix(){
		string suffix = string.Empty;
		if (gameData != null && gameData [ "settings" ] != null) {
			
			Hashtable settings = (Hashtable)gameData [ "settings" ];
			
			string lang = settings["language"].ToString();
			if ("arabic".Equals (lang)) {
				suffix = "_ar";
			}
		}
		return suffix;
	}

	/// <summary>
	/// Stores music and sounds as "on" or "off", which Settings turns back into booleans, and saves
	/// at once.
	/// </summary>
	public static void UpdateSettings(string language, bool music, bool sounds) {
		if(gameData == null){
			return;
		}

		Hashtable settings = (Hashtable) gameData ["settings"];
		if(settings == null){
			settings = getDefaultSettings();
		}

		settings["language"] = language;
		settings["music"] = music ? "on" : "off";
		settings["sounds"] = sounds ? "on" : "off";
		gameData["settings"] = settings;

		WriteDataToFile(gameData);
	}

	public static class AnalyticsEvents{
		public const string GAME_STARTED = "GameStarted";
		public const string LEVEL_STARTED = "LevelStarted";
	}
	
}
