/*
 * Wraps the shared RemoteRequest singleton with game-specific calls. Each API method starts
 * RemoteRequest.Instance.Request as a coroutine on this component with an endpoint name, then
 * turns the returned JSON into a typed response for the caller's delegate. Score submits and the
 * version check deserialize in one step. Both ranking calls share a coroutine that parses each
 * section separately and keeps the last result. On a Fail result the delegate gets null, so
 * callers must check the result code before reading the response.
 */
using UnityEngine;
using System.Collections;
using LitJson;
public class RemoteRequestCubecat : MonoBehaviour {
	
	/// <summary>
	/// Cat type names for the catType argument of the submit calls; nothing in this class compares
	/// against them.
	/// </summary>
	public static readonly string CAT_TYPE_NORMAL = "normal";
	
	public static readonly string CAT_TYPE_ROBOT = "robot";

	public static readonly string CAT_TYPE_PUNK = "punk";

	public static readonly string CAT_TYPE_DOG = "dog";

	/// <summary>
	/// Set by the first instance to run Awake, so Instance returns null if it is read before then.
	/// </summary>
	private static RemoteRequestCubecat _instance;

	public static RemoteRequestCubecat Instance {
		get {
			return _instance;
				}
	}

	/// <summary>
	/// One leaderboard entry, filled by LitJson from a JSON object whose keys match these field
	/// names.
	/// </summary>
	[System.Serializable]	
	public class UserRank
	{

		public int ranking;
		public string openId;
		public int score;
		public string name;
		public string icon40;
		public string icon100;
	}

	[System.Serializable]
	public class SubmitScoreResponse
	{
		public int isSuccess;
		public UserRank userRank;
	}

		
	/// <summary>
	/// Filled key by key in OnGetRankingFninished rather than in one JsonMapper call; only the
	/// per-type and TianTi fields are assigned there.
	/// </summary>
	[System.Serializable]
	public class GetRankingResponse
	{
		public UserRank[] ranks;
		public UserRank userRank;
		public UserRank[] ranksNormal;
		public UserRank[] ranksPunk;
		public UserRank[] ranksRobot;
		public UserRank[] ranksDog;
		public UserRank userRankNormal;
		public UserRank userRankPunk;
		public UserRank userRankRobot;
		public UserRank userRankDog;

		public UserRank[] ranksTianTi;
		public UserRank userRankTianTi;
	}

	[System.Serializable]
	public class CheckNewVersionResponse
	{
		public string ver;
		public string updateDetails;
	}

	#region Delegates

	public delegate void DelegateSubmitScore(RemoteRequest.ResultCode result,SubmitScoreResponse response);
	
	public delegate void DelegateGetRanking(RemoteRequest.ResultCode result,GetRankingResponse response);
	
	public delegate void DelegateCheckNewVersion(RemoteRequest.ResultCode result,CheckNewVersionResponse response);

	#endregion

	/// <summary>
	/// Raw JSON of the last ranking reply that was fully parsed, kept with its parsed result. An
	/// identical new reply reuses cachedGetRankingResponse instead of being parsed again. Both
	/// ranking endpoints share this pair.
	/// </summary>
	private string cachedGetRankingJson;
	
	private GetRankingResponse cachedGetRankingResponse;

	/// <summary>
	/// A later copy, such as one in a reloaded scene, destroys its own GameObject and returns
	/// before touching _instance, so the first instance survives scene loads.
	/// </summary>
	void Awake()
	{
		
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		_instance = this;
		
	}			

	void Start ()
	{
		Init();
		// Gives only the getRanking endpoint a cache update interval of 300; getTiantiRanking gets
		// none here.
		RemoteRequest.Instance.SetCacheUpdateInterval("getRanking",300);
	}

	/// <summary>
	/// Pushes serverRoot into RemoteRequest, so edits to serverRoot after Start take effect only if
	/// Init runs again.
	/// </summary>
	void Init ()
	{
		RemoteRequest.Instance.SetServerRoot(
serverRoot
			);
	}

	public string serverRoot = "http://203.0.113.10:8080/thinkphp/index.php/Home/Index/";
	#region API
	/// <summary>
	/// Posts the player's score and profile fields to cubecatsubmitscore, with maxScore and
	/// userType as integer fields. On a non-Fail result the reply is mapped straight to
	/// SubmitScoreResponse, so a malformed body throws inside the callback and never reaches
	/// onFinished.
	/// </summary>
	public void SubmitScore(string openId,int userType,string name,string gender,int maxScore,string icon40,string icon100,string catType,DelegateSubmitScore onFinished)
	{
		WWWForm form = new WWWForm();
		form.AddField("openId", openId);
		form.AddField("name", name);
		form.AddField("gender", gender);
		form.AddField("maxScore", maxScore);
		form.AddField("userType", userType);
		form.AddField("icon40", icon40);
		form.AddField("icon100", icon100);
		form.AddField("catType", catType);
		StartCoroutine (RemoteRequest.Instance.Request ("cubecatsubmitscore", form, (result, jsonString) => {
			if(result == RemoteRequest.ResultCode.Fail)
			{
				onFinished(result,null);
			}
			else
			{
				SubmitScoreResponse response = JsonMapper.ToObject<SubmitScoreResponse>(jsonString);
				onFinished(result,response);
			}
		}));
	}


	/// <summary>
	/// Same fields and handling as SubmitScore, sent to the cubecattiantisubmitscore endpoint.
	/// </summary>
	public void SubmitTiantiScore(string openId,int userType,string name,string gender,int maxScore,string icon40,string icon100,string catType,DelegateSubmitScore onFinished)
	{
		WWWForm form = new WWWForm();
		form.AddField("openId", openId);
		form.AddField("name", name);
		form.AddField("gender", gender);
		form.AddField("maxScore", maxScore);
		form.AddField("userType", userType);
		form.AddField("icon40", icon40);
		form.AddField("icon100", icon100);
		form.AddField("catType", catType);
		StartCoroutine (RemoteRequest.Instance.Request ("cubecattiantisubmitscore", form, (result, jsonString) => {
			if(result == RemoteRequest.ResultCode.Fail)
			{
				onFinished(result,null);
			}
			else
			{
				SubmitScoreResponse response = JsonMapper.ToObject<SubmitScoreResponse>(jsonString);
				onFinished(result,response);
			}
		}));
	}
	
	public void GetRanking(string openId,DelegateGetRanking onFinished)
	{
		WWWForm form = new WWWForm();
		form.AddField("openId", openId);
		// Parsing runs in a second coroutine so it can yield between sections rather than doing
		// all the work inside the request callback.
		StartCoroutine (RemoteRequest.Instance.Request ("getRanking", form, (result, jsonString) => {
			StartCoroutine(OnGetRankingFninished(result,jsonString,onFinished));
		}));
	}

	/// <summary>
	/// 获取天梯排行
	/// </summary>
	/// <param name="openId">Open identifier.</param>
	/// <param name="onFinished">On finished.</param>
	public void GetTiantiRanking(string openId,DelegateGetRanking onFinished)
	{
		WWWForm form = new WWWForm();
		form.AddField("openId", openId);
		StartCoroutine (RemoteRequest.Instance.Request ("getTiantiRanking", form, (result, jsonString) => {
			StartCoroutine(OnGetRankingFninished(result,jsonString,onFinished));
		}));
	}

	/// <summary>
	/// 检测新版本
	/// </summary>
	/// <param name="onFinished">On finished.</param>
	public void CheckNewVersion(DelegateCheckNewVersion onFinished)
	{
		WWWForm form = new WWWForm();
		StartCoroutine (RemoteRequest.Instance.Request ("user/getVersion", null, (result, jsonString) => {
			if(result == RemoteRequest.ResultCode.Fail)
			{
				onFinished(result,null);
			}
			else
			{
				// Any result other than Fail is mapped into ver and updateDetails; comparing ver
				// with the running build is left to onFinished.
				CheckNewVersionResponse response = JsonMapper.ToObject<CheckNewVersionResponse>(jsonString);
				onFinished(result,response);
			}
		}));
	}
	
	/// <summary>
	/// If the JSON is unchanged, this returns the cached object at once. Otherwise it parses the
	/// whole reply, waits a frame, and then copies each known key into a fresh response. It also
	/// yields after each filled array, so long lists spread over several frames.
	/// </summary>
	IEnumerator OnGetRankingFninished (RemoteRequest.ResultCode result, string jsonString,DelegateGetRanking onFinished )
	{
		print("jsonString:" + jsonString);
		if(result == RemoteRequest.ResultCode.Fail)
		{
			onFinished(result,null);
			yield break;
		}
		else
		{
			// Two calls that get the same string receive the same GetRankingResponse instance, so
			// callers must not change it.
			if (cachedGetRankingJson == jsonString) {
				onFinished(result,cachedGetRankingResponse);
				yield break;
			}
			
			JsonData json = JsonMapper.ToObject(jsonString);
			GetRankingResponse response = new GetRankingResponse();
			
			yield return null;
			
			// A single rank is mapped only when its key is present and not JSON null; otherwise
			// the field stays null.
			if(json.Keys.Contains("userRankNormal") && json["userRankNormal"] != null)
			{
				response.userRankNormal = JsonMapper.ToObject<UserRank>(json["userRankNormal"].ToJson());
			}
			if(json.Keys.Contains("userRankPunk") && json["userRankPunk"] != null)
			{
				response.userRankPunk = JsonMapper.ToObject<UserRank>(json["userRankPunk"].ToJson());
			}
			if(json.Keys.Contains("userRankDog") && json["userRankDog"] != null)
			{
				response.userRankDog = JsonMapper.ToObject<UserRank>(json["userRankDog"].ToJson());
			}
			if(json.Keys.Contains("userRankRobot") && json["userRankRobot"] != null)
			{
				response.userRankRobot = JsonMapper.ToObject<UserRank>(json["userRankRobot"].ToJson());
			}
			if(json.Keys.Contains("userRankTianTi") && json["userRankTianTi"] != null)
			{
				response.userRankTianTi = JsonMapper.ToObject<UserRank>(json["userRankTianTi"].ToJson());
			}
			// The array is sized from the JSON count and filled by re-serializing each element. An
			// empty JSON array gives a zero-length array, not null.
			if(json.Keys.Contains("ranksNormal") && json["ranksNormal"] != null && json["ranksNormal"].IsArray == true)
			{
				response.ranksNormal = new UserRank[json["ranksNormal"].Count];
				for(int i=0;i<response.ranksNormal.Length;i++)
				{
					response.ranksNormal[i] = JsonMapper.ToObject<UserRank>(json["ranksNormal"][i].ToJson());
				}
			
				yield return null;
			}
			
			if(jsonString.Contains("ranksPunk") && json["ranksPunk"] != null && json["ranksPunk"].IsArray == true)
			{
				response.ranksPunk = new UserRank[json["ranksPunk"].Count];
				for(int i=0;i<response.ranksPunk.Length;i++)
				{
					response.ranksPunk[i] = JsonMapper.ToObject<UserRank>(json["ranksPunk"][i].ToJson());
				}
			
				yield return null;
			}
			
			if(jsonString.Contains("ranksRobot") && json["ranksRobot"] != null && json["ranksRobot"].IsArray == true)
			{
				response.ranksRobot = new UserRank[json["ranksRobot"].Count];
				for(int i=0;i<response.ranksRobot.Length;i++)
				{
					response.ranksRobot[i] = JsonMapper.ToObject<UserRank>(json["ranksRobot"][i].ToJson());
				}
			
				yield return null;
			}
			
			if(jsonString.Contains("ranksDog") && json["ranksDog"] != null && json["ranksDog"].IsArray == true)
			{
				response.ranksDog = new UserRank[json["ranksDog"].Count];
				for(int i=0;i<response.ranksDog.Length;i++)
				{
					response.ranksDog[i] = JsonMapper.ToObject<UserRank>(json["ranksDog"][i].ToJson());
				}
			
				yield return null;
			}
			
			if(json.Keys.Contains("ranksTianTi") && json["ranksTianTi"] != null && json["ranksTianTi"].IsArray == true)
			{
				response.ranksTianTi = new UserRank[json["ranksTianTi"].Count];
				for(int i=0;i<response.ranksTianTi.Length;i++)
				{
					response.ranksTianTi[i] = JsonMapper.ToObject<UserRank>(json["ranksTianTi"][i].ToJson());
				}
			
				yield return null;
			}
			
			// The cache is written only after every section is copied, so a Fail or a parse that
			// throws leaves the previous cache in place.
			cachedGetRankingResponse = response;
			cachedGetRankingJson = jsonString;		

			onFinished(result,response);
		}
	}
	#endregion
}
