using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HallOfFame : MonoBehaviour {

	[System.Serializable]
	public class HallElement{
		[Header("References")]
		public Transform root;
		private Text posTex;
		private Text nameTex;
		private Text scoreTex;
		private Text levelTex;

		public void Initialize (int pos, string name, int score, int level) {

			posTex = root.FindChild("GlobalLeaderboard_JustBar_Pos").GetComponent<Text>();
			nameTex = root.FindChild("GlobalLeaderboard_JustBar_Name").GetComponent<Text>();
			scoreTex = root.FindChild("GlobalLeaderboard_JustBar_Score").GetComponent<Text>();
			levelTex = root.FindChild("GlobalLeaderboard_JustBar_Level").GetComponent<Text>();

			posTex.text = "#" + pos.ToString();
			nameTex.text = name;
			scoreTex.text = score.ToString("n0");
			levelTex.text = level.ToString();
		}

		public void Initialize (int pos, string name, float time, int level) {
			
			posTex = root.FindChild("GlobalLeaderboard_JustBar_Pos").GetComponent<Text>();
			nameTex = root.FindChild("GlobalLeaderboard_JustBar_Name").GetComponent<Text>();
			scoreTex = root.FindChild("GlobalLeaderboard_JustBar_Score").GetComponent<Text>();
			levelTex = root.FindChild("GlobalLeaderboard_JustBar_Level").GetComponent<Text>();
			
			posTex.text = "#" + pos.ToString();
			nameTex.text = name;
			scoreTex.text = FormatTime(time);
			levelTex.text = level.ToString();
		}


		private string FormatTime (float time) {
			int h = 0;
			int m = Mathf.FloorToInt(time / 60);
			while(m >= 60) {
				h++;
				m -= 60;
			}

			return h.ToString("00") + "h " + m.ToString("00") + "m";
		}

		public void SetPlayer () {
			Color _color = new Color32(247, 170, 13, 255);
			posTex.color = _color;
			nameTex.color = _color;
			scoreTex.color = _color;
			levelTex.color = _color;
		}
	}

	[Header("Settings")]
	public HallElement[] elements;
	public HallElement[] timeElements;

	[Header("Screenshot")]
	public GameObject[] enableObjects;
	public GameObject[] disableObjects;
	
	[Header("Platform")]
	public GameObject androidObject;
	public GameObject iosObject;

	private string[] _names;
	private int[] _scores;
	private int[] _maxLevel;

	private string[] _timeNames;
	private float[] _timeTimes;
	private int[] _timeMaxLevel;

	private int[] positions;
	private string[] names;
	private int[] scores;
	private int[] maxLevel;

	private int[] timePositions;
	private string[] timeNames;
	private float[] timeTimes;
	private int[] timeMaxLevel;

	private WWW hs_get;
	private string[] auxData;
	private int counter;
	private GameManager gameManager;
	private iOSManager iosManager;

	private void OnEnable () {
		if(!gameManager) {
			gameManager = GameManager.Instance;
		}

		if(!iosManager) {
			iosManager = iOSManager.Instance;
		}
		
		StartCoroutine(GetOnlineData());
	}

	private void Start () {
		#if UNITY_ANDROID
		androidObject.SetActive(true);
		iosObject.SetActive(false);
		#elif UNITY_IPHONE
		androidObject.SetActive(false);
		iosObject.SetActive(true);
		#endif

		positions = new int[elements.Length];
		for(int i = 0; i < positions.Length; i++) {
			positions[i] = i + 1;
		}

		timePositions = new int[timeElements.Length];
		for (int i = 0; i < timePositions.Length; i++) {
			timePositions[i] = i + 1;
		}

		names = new string[elements.Length];
		scores = new int[elements.Length];
		maxLevel = new int[elements.Length];

		timeNames = new string[timeElements.Length];
		timeTimes = new float[timeElements.Length];
		timeMaxLevel = new int[timeElements.Length];
		
	}

	private IEnumerator GetOnlineData () {
		

		counter = 0;
		ProjectManager.DebugMessage("HallOfFame: starting to download global data");
		iosManager.EventShowPreloader();
		hs_get = new WWW(ProjectManager.highscoreURL);
		yield return hs_get;

		bool downloaded = false;
		
		if (hs_get.error != null || hs_get.text == string.Empty) {
			ProjectManager.DebugMessage("HallOfFame: error trying to download data (error: " + hs_get.error);
			
		} else {
			ProjectManager.DebugMessage(hs_get.text);

			string[] _saveData = hs_get.text.Split(new string[]{","}, System.StringSplitOptions.None);
			auxData = new string[_saveData.Length - 1];
			for(int i = 0; i < auxData.Length; i++) {
				auxData[i] = _saveData[i];
			}
			
			_names = new string[auxData.Length / 4];
			string[] _auxScores = new string[auxData.Length / 4];
			string[] _auxMaxLevels = new string[auxData.Length / 4];
			int toWho = 0;
			for(int i = 0; i < auxData.Length / 4 * 4; i++) {
				switch (toWho) {
				case 0:
					_names[counter] = auxData[i];
					toWho++;
					break;
				case 1:
					_auxScores[counter] = auxData[i];
					toWho++;
					break;
				case 2:
					_auxMaxLevels[counter] = auxData[i];
					toWho++;
					break;
				case 3:
					toWho = 0;
					counter++;
					break;
					
				}
			}

			_scores = new int[_auxScores.Length];
			for(int i = 0; i < _scores.Length; i++) {
				int.TryParse(_auxScores[i], out _scores[i]);
			}

			_maxLevel = new int[_auxMaxLevels.Length];
			for(int i = 0; i < _maxLevel.Length; i++) {
				int.TryParse(_auxMaxLevels[i], out _maxLevel[i]);
			}
			
			counter = 0;

			downloaded = true;
		}
		

		if(downloaded) {
			for(int i = 0; i < _scores.Length; i++) {
				for(int j = i + 1; j < _scores.Length; j++) {
					if(_scores[j] > _scores[i]) {
						SortElement(j, i);
					}
				}
			}
			
			//Traspaso
			names = new string[_names.Length];
			scores = new int[_scores.Length];
			maxLevel = new int[_maxLevel.Length];
			
			for(int i = 0; i < names.Length; i++) {
				names[i] = _names[i];
			}

			for(int i = 0; i < scores.Length; i++) {
				scores[i] = _scores[i];
			}

			for(int i = 0; i < maxLevel.Length; i++) {
				maxLevel[i] = _maxLevel[i];
			}

			for(int i = 0; i < elements.Length; i++) {
				if(i < positions.Length && i < names.Length && i < scores.Length && i < maxLevel.Length) {
					elements[i].Initialize(positions[i], names[i], scores[i], maxLevel[i]);
				}
			}

			counter = 0;
		}



		downloaded = false;

		ProjectManager.DebugMessage("HallOfFame: starting to download time data");
		hs_get = new WWW(ProjectManager.highscoreURL);
		yield return hs_get;
		
		if (hs_get.error != null || hs_get.text == string.Empty) {
			ProjectManager.DebugMessage("HallOfFame: error trying to download data (error: " + hs_get.error);
			
		} else {
			ProjectManager.DebugMessage(hs_get.text);
			
			string[] _saveData = hs_get.text.Split(new string[]{","}, System.StringSplitOptions.None);
			auxData = new string[_saveData.Length - 1];
			for(int i = 0; i < auxData.Length; i++) {
				auxData[i] = _saveData[i];
			}
			
			_timeNames = new string[auxData.Length / 4];
			string[] _auxTimes = new string[auxData.Length / 4];
			string[] _auxMaxLevels = new string[auxData.Length / 4];
			int toWho = 0;
			for(int i = 0; i < auxData.Length / 4 * 4; i++) {
				switch (toWho) {
				case 0:
					_timeNames[counter] = auxData[i];
					toWho++;
					break;
				case 1:
					toWho++;
					break;
				case 2:
					_auxMaxLevels[counter] = auxData[i];
					toWho++;
					break;
				case 3:
					_auxTimes[counter] = auxData[i];
					toWho = 0;
					counter++;
					break;
					
				}
			}
			
			_timeTimes = new float[_auxTimes.Length];
			for(int i = 0; i < _timeTimes.Length; i++) {
				float.TryParse(_auxTimes[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _timeTimes[i]);
			}
			
			_timeMaxLevel = new int[_auxMaxLevels.Length];
			for(int i = 0; i < _timeMaxLevel.Length; i++) {
				int.TryParse(_auxMaxLevels[i], out _timeMaxLevel[i]);
			}
			
			counter = 0;
			
			downloaded = true;
		}
		
		
		if(downloaded) {
			for(int i = 0; i < _timeTimes.Length; i++) {
				for(int j = i + 1; j < _timeTimes.Length; j++) {
					if(_timeTimes[j] > _timeTimes[i]) {
						SortTimeElement(j, i);
					}
				}
			}
			
			//Traspaso
			timeNames = new string[_timeNames.Length];
			timeTimes = new float[_timeTimes.Length];
			timeMaxLevel = new int[_timeMaxLevel.Length];
			
			for(int i = 0; i < timeNames.Length; i++) {
				timeNames[i] = _timeNames[i];
			}
			
			for(int i = 0; i < timeTimes.Length; i++) {
				timeTimes[i] = _timeTimes[i];
			}
			
			for(int i = 0; i < timeMaxLevel.Length; i++) {
				timeMaxLevel[i] = _timeMaxLevel[i];
			}
			
			for(int i = 0; i < timeElements.Length; i++) {
				if(i < timePositions.Length && i < timeNames.Length && i < timeTimes.Length && i < timeMaxLevel.Length) {
					timeElements[i].Initialize(timePositions[i], timeNames[i], timeTimes[i], timeMaxLevel[i]);
				}
			}
		}

		CheckPlayer();
		

		iosManager.EventHidePreloader();
	}

	private void SortElement (int from, int to) {
		string _name = _names[from];
		int _score = _scores[from];
		int _level = _maxLevel[from];
		
		_names[from] = _names[to];
		_scores[from] = _scores[to];
		_maxLevel[from] = _maxLevel[to];
		
		_names[to] = _name;
		_scores[to] = _score;
		_maxLevel[to] = _level;
	}

	private void SortTimeElement (int from, int to) {
		string _name = _timeNames[from];
		float _time = _timeTimes[from];
		int _maxLevel = _timeMaxLevel[from];
		
		_timeNames[from] = _timeNames[to];
		_timeTimes[from] = _timeTimes[to];
		_timeMaxLevel[from] = _timeMaxLevel[to];
		
		_timeNames[to] = _name;
		_timeTimes[to] = _time;
		_timeMaxLevel[to] = _maxLevel;
	}

	private void CheckPlayer () {
		for(int i = 0; i < names.Length && i < elements.Length; i++) {
			if(names[i] == gameManager.playerName && gameManager.playerName != "Player" && scores[i] == gameManager.bestCoins && maxLevel[i] == gameManager.bestLevel) {
				elements[i].SetPlayer();
				break;
			}
		}

		for(int i = 0; i < timeNames.Length && i < timeElements.Length; i++) {
			if(timeNames[i] == gameManager.playerName && gameManager.playerName != "Player" && timeTimes[i] == gameManager.playedTime && timeMaxLevel[i] == gameManager.bestLevel ) {
				timeElements[i].SetPlayer();
				break;
			}
		}
	}

	public void ShareHallScreenshot () {
		ProjectManager.DebugMessage("HallOfFame: trying to share a screenshot of hall of fame");
		#if UNITY_ANDROID
			AndroidManager.Instance.SocialNativeScreenshot(ProjectManager.message_shareHall, null, null);
		#elif UNITY_IPHONE
			
		#endif
	}
}
