/*
 * Keeps the player's saved progress and settings in a lazily created singleton backed by
 * PlayerPrefs. loadDatas must run before the getters are read; until then the fields hold their
 * initial values. Each setter writes through to PlayerPrefs and saves at once. Level completion is
 * saved as a dash-separated string of flags for six levels. Per-level entry state sits in a
 * seven-slot array that is filled from PlayerPrefs on first read. setCharacterPosition ties these
 * together: it raises the completion high mark, sets the level's entry state to 255 and turns on
 * the map ad flag.
 */
using UnityEngine;

public class GameData
{
	/// <summary>
	/// These are PlayerPrefs key names; renaming any of them loses the values saved under the old
	/// name.
	/// </summary>
	const string FirstRunKey = "okddf45fg12xc1v5g2asd2df3bg1cxv3asd1asdc";
	const string AudioSwitchKey = "r7c417ew5f26a1b6fgd458s2a1df5as6d5f454rv";
	const string MaxAvailableKey = "dfkjksdfj454dgd14545dfg21d5f45dg1ds5gas5";
	const string CompleteInfoKey = "df478g456df4g56d4sf8ghds5v14a5sd8f4ds845";
	const string CharacterPositionKey = "df45f4gsdfg14tr125u5kiol4iol255a1cdc12xc";
	const string MaxScoreKey = "dsjgkf15g4fdgh45fg4h5fgh45fs3df4g5dfg51b";
	const string TouchedRateUs = "TouchedRateUs";
	const string MaxCompleteLevelKey = "MaxCompleteLevel";

	const string CharacterName = "NerdyGirl";
	const string ProjectPrivateSymbol = "DUG1002";

	int m_maxScore;

	private	int _MaxCompleteLevel ;

	public int CurrentLevelId = 1;
	private bool m_AudioOn = true;
	private int m_maxAvailableId = 1;
	/// <summary>
	/// One flag per level for levels 1 to 6 at index levelId − 1; any value above zero means
	/// complete.
	/// </summary>
	int[] m_LevelsCompleteInfo = new int[6];
	int m_characterSitLevelId = 1;
	int m_characterSitLevelIdLast = 1;

	private int m_rateUs;
	private bool _touchedRateUs;

	private bool IsShowAdsInMH = false;
	private GameData ()
	{
		
	}
				
	public string projectPrivateSymbol {
		get{ return ProjectPrivateSymbol; }
	}

	public bool AudioOn {
		get { return m_AudioOn; }
	}

	public int MaxAvailableId {
		get { return m_maxAvailableId; }
	}

	public int CharacterSitLevelId {
		get { return m_characterSitLevelId; }
	}

	public int CharacterSitLevelIdLast {
		get { return m_characterSitLevelIdLast; }
	}

	public int MaxScore
	{
        get { return m_maxScore; }
        set
        {
		    m_maxScore = value;
		    PlayerPrefs.SetInt(MaxScoreKey, m_maxScore);
		    PlayerPrefs.Save();
        }
	}

	static GameData m_instance = null;
	public static GameData Instance {
		get {
			if (m_instance == null) {
				m_instance = new GameData ();
			}
			return m_instance;
		}
	}

	public void loadDatas(){
		// Audio counts as on when nothing has been saved yet.
		m_AudioOn = PlayerPrefs.GetInt (AudioSwitchKey, 1)==1?true:false;
		m_maxAvailableId = PlayerPrefs.GetInt (MaxAvailableKey, 1);
		m_characterSitLevelId = PlayerPrefs.GetInt (CharacterPositionKey, 1);
		// Current and last seat start out equal; the first setCharacterPosition then moves the
		// loaded value into last.
		m_characterSitLevelIdLast = m_characterSitLevelId;
		m_maxScore = PlayerPrefs.GetInt (MaxScoreKey, 0);
		_touchedRateUs = PlayerPrefs.GetInt(TouchedRateUs, 0) == 1;
		_MaxCompleteLevel = PlayerPrefs.GetInt(MaxCompleteLevelKey, 0);
	
		string completeInfoStr = PlayerPrefs.GetString (CompleteInfoKey, string.Empty);
		initCompleteInfo (completeInfoStr);
	}

	/// <summary>
	/// Parses the string written by completeLevel: "1-0-1-0-0-0-" splits into six numbers plus an
	/// empty trailing piece, which is skipped. Pieces past six are ignored, an empty save leaves
	/// every flag at zero, and a piece that is not an integer makes int.Parse throw.
	/// </summary>
	void initCompleteInfo(string completeInfoStr){
		Debug.Log ("get completeInfo--------->" + completeInfoStr);
		for (int i = 0; i < m_LevelsCompleteInfo.Length; i++) {
			m_LevelsCompleteInfo [i] = 0;
		}

		string[] splitStr = completeInfoStr.Split(new char[]{'-'});

		for (int i = 0; i < splitStr.Length; i++) {
			if (i < m_LevelsCompleteInfo.Length && splitStr [i] != null && !splitStr [i].Equals (string.Empty)) {
				int strNum = int.Parse (splitStr [i]);
                m_LevelsCompleteInfo[i] = strNum;
			}
		}
	}

	public bool isFirstRun(){
		// A missing value counts as a first run; setFirstRun(false) stores 1.
		return PlayerPrefs.GetInt (FirstRunKey, 0)==0?true:false;
	}

	public void setFirstRun(bool first){
		int setnum = first?0:1;
		PlayerPrefs.SetInt (FirstRunKey, setnum);
		PlayerPrefs.Save ();
	}

	public int MaxCompleteLevel {
		get {
			return _MaxCompleteLevel;
		}
		set {
			// The value only ever rises: a level lower than or equal to the stored one is neither
			// kept nor saved.
			if(value > _MaxCompleteLevel)
			{
				_MaxCompleteLevel = value;
				PlayerPrefs.SetInt (MaxCompleteLevelKey,value);
				PlayerPrefs.Save ();
			}
	
		}
	}
	public void initGameData(){
	}

	public void setAudioOn(bool isOn){
		m_AudioOn = isOn;
		int setnum = isOn?1:0;
		PlayerPrefs.SetInt (AudioSwitchKey, setnum);
		PlayerPrefs.Save ();
	}

	public bool isLevelComplete(int levelId){
		// Ids above 6 report not complete.
		if (levelId <= m_LevelsCompleteInfo.Length) {
			return m_LevelsCompleteInfo [levelId - 1] > 0 ? true : false;
		}
		return false;
	}

	public void completeLevel(int levelId, int isComplete){
		if (levelId > m_LevelsCompleteInfo.Length) {
			return;
		}
        // The array keeps the exact value passed in, but the saved string keeps only 1 or 0, so
        // after a reload any positive value reads back as 1.
        m_LevelsCompleteInfo[levelId - 1] = isComplete;
		string completeInfo = string.Empty;
		for (int i = 0; i < m_LevelsCompleteInfo.Length; i++) {
			if(m_LevelsCompleteInfo[i] > 0)
				completeInfo += "1-";
			else
				completeInfo += "0-";
		}
		Debug.Log ("construct completeInfo--------->" + completeInfo);
		PlayerPrefs.SetString (CompleteInfoKey, completeInfo);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Ids below 1 are ignored; there is no upper bound.
	/// </summary>
	public void setMaxAvailableId(int levelId){
		if (levelId < 1) {
			return;
		}
		m_maxAvailableId = levelId;
		PlayerPrefs.SetInt (MaxAvailableKey, levelId);
		PlayerPrefs.Save ();
	}

	public void setCharacterPosition(int levelId){
		m_characterSitLevelIdLast = m_characterSitLevelId;
		m_characterSitLevelId = levelId;
		PlayerPrefs.SetInt (CharacterPositionKey, levelId);
		PlayerPrefs.Save ();
		// Moving to level 7 clears the first-run flag.
		if (levelId == 7) {
            setFirstRun(false);
		}
		
		// E.g. setCharacterPosition(3) raises MaxCompleteLevel to 4 if it was lower and stores
		// entry state 255 for level 3.
		MaxCompleteLevel = levelId + 1;
		SetLevelIn(levelId, 255);
		ShowAdsInMH = true;				
	}

	//every 3 Level, to show RateUs
	public void setRateUsNum(){
		m_rateUs ++;
	}
	/// <summary>
	/// Returns true at most once per three setRateUsNum calls. It resets the counter whether or not
	/// it returns true, and never returns true once the rate prompt was touched. The counter is not
	/// saved, so it restarts at zero on each launch.
	/// </summary>
	public bool checkShowRateUs(){
		if(m_rateUs >= 3)
		{
			m_rateUs = 0;
			if(!touchedRateUs){
				return true;
			}

		}

		return false;
	}

	public bool touchedRateUs{
		get{
			return _touchedRateUs;
		}
		set{
			_touchedRateUs = value; 
			PlayerPrefs.SetInt(TouchedRateUs, _touchedRateUs? 1: 0);
			PlayerPrefs.Save();
		}
	}

	public bool ShowAdsInMH{
		get{return IsShowAdsInMH;}
		set{IsShowAdsInMH = value;}
	}
	/// <summary>
	/// One slot per level 1 to 7; -1 means not yet read from PlayerPrefs.
	/// </summary>
	private int[] LevelIn = new int[] { -1 , -1 , -1 , -1 , -1 , -1 , -1 };
	public int GetLevelIn(int levelidtemp)
	{
		
		// On first read, a level with no saved value is written as 0 and returns 0.
		if(LevelIn[levelidtemp-1] == -1){
			int level = PlayerPrefs.GetInt("LevelIn_" + levelidtemp,-1);
			if(level == -1){
				SetLevelIn(levelidtemp, 0);
				return 0;
			}else{
				LevelIn[levelidtemp-1] = level;
				return level;
			}
		}else{
			return LevelIn[levelidtemp-1];
		}
	}

	/// <summary>
	/// Only states 0, 15 and 255 are stored; any other state changes nothing but still calls Save.
	/// Ids above 7 are ignored.
	/// </summary>
	public void SetLevelIn(int levelidt, short state)
	{
		if(levelidt <= LevelIn.Length){
			int m = levelidt-1;
            switch (state)
            {
                case 0:
				    LevelIn[m] = 0;
				    PlayerPrefs.SetInt("LevelIn_" + levelidt, 0);
				    break;
                case 15:
				    LevelIn[m] = 15;
                    PlayerPrefs.SetInt("LevelIn_" + levelidt, 15);
				    break;
                case 255:
				    LevelIn[m] = 255;
				    PlayerPrefs.SetInt("LevelIn_" + levelidt, 255);
				    break;
            }
			PlayerPrefs.Save ();
		}
	}
}
