/*
 * Runs the dialog that confirms unlocking or upgrading a ball. Show fills the title, cost, star
 * row and stat texts, then PropertiesUpdate compares the skill descriptions for the current and
 * next level and rebuilds the text with gaps after each number that changes. OnGUI places one
 * arrow Text in each gap once the text generator has laid out the characters, and FixedUpdate
 * pulses the highest lit star. The last instance to wake is exposed as Instance, and both buttons
 * hide the panel through animator triggers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store;

public class PanelUpgradeConfirm : MonoBehaviour {
	public delegate void VoidDelegate();

	public Text titleText;

	public Text coinText;
	public Text fragmentText;

	public Text attackText;
	public Text criticalText;
	public Text speedText;
	public Text skillText;

	public Image iconImage;
	public Image fragmentImage;

	public Text nameText;
	public Transform starsRoot;

	public Text nextAttackText;
	public Text nextCriticalText;
	public Text nextSpeedText;
	public Text nextSkillText;

	private Transform tr;

	public Animator animator;
    public Text[] skillArrows;

	/// <summary>
	/// Parallel lists: arrowIndex holds positions in the rebuilt skill text just after a changed
	/// number, and arrowString holds the next-level value the arrow at that position shows.
	/// </summary>
	private List<int> arrowIndex;
	private List<string> arrowString;
    private float _shiningDirection = 1;
    private float _shiningA;
    private bool isFreeForOldUsers = false;
    private VoidDelegate onOK;

    private static PanelUpgradeConfirm __instance = null;
    public static PanelUpgradeConfirm Instance { get { return __instance; } }

    /// <summary>
    /// FixedUpdate pulses this star's alpha; it is null when no star should pulse.
    /// </summary>
    private Image _shiningStar;
    private bool updateArrow;
    public Sprite[] rareIconBgs;
    public Sprite[] rareNameBgs;

	void Awake( ){
		__instance = this;
	}

	// Use this for initialization
	void Start () {
		arrowIndex = new List<int>();
		arrowString = new List<string>();
		tr = this.transform;

		// The attribute labels are filled a tenth of a second after Start rather than at once.
		this.Invoke ("InitPanel", 0.1f);
	}

	// Update is called once per frame
	void Update () {
	}

    void FixedUpdate()
    {
        if (_shiningStar != null)
        {
            // Alpha moves by two per second and can step just past 0 or 1 before reversing; with a
            // 0.02 step, 0.98 becomes 1.02 and then heads back down.
            _shiningA += Time.fixedDeltaTime * 2 * _shiningDirection;

            if (_shiningA > 1f || _shiningA < 0f)
            {
                _shiningDirection = -_shiningDirection;
            }

            var c = _shiningStar.color;
            c.a = _shiningA;
            _shiningStar.color = c;
        }
    }

    public void InitPanel()
    {
        tr.FindChild("Properties/Attack/Text").GetComponent<Text>().text = LocalizationManager.dictionary["ball_shop_attr_name_attack"];
        tr.FindChild("Properties/Critical/Text").GetComponent<Text>().text = LocalizationManager.dictionary["ball_shop_attr_name_crit"];
        tr.FindChild("Properties/Speed/Text").GetComponent<Text>().text = LocalizationManager.dictionary["ball_shop_attr_name_speed"];
        tr.FindChild("Properties/Skill/Text").GetComponent<Text>().text = LocalizationManager.dictionary["ball_shop_attr_name_skill"];
    }
    
    public void Show(bool isUnlock, int ballId, int level = 0, bool hasEnoughCoin=true, bool hasEnoughFragments=true, VoidDelegate onOK=null) {
        this.onOK = onOK;
        if (isUnlock)
        {
            titleText.text = LocalizationManager.dictionary["unlock_ball"];
        }
        else
        {
            titleText.text = LocalizationManager.dictionary["upgrade_ball"];
        }
        LocalizationManager.SetUITextContent(tr.FindChild("Ok/Text").GetComponent<Text>(), "common_ok");
        LocalizationManager.SetUITextContent(tr.FindChild("Cancel/Text").GetComponent<Text>(), "common_no");

        // New lists on every call keep arrows from a previously shown ball from being reused;
        // every arrow object stays hidden until OnGUI places it again.
        this.arrowIndex = new List<int>();
        this.arrowString = new List<string>();

        // Next-level values appear only for upgrades, because an unlock has no comparison.
        nextAttackText.gameObject.SetActive(!isUnlock);
		nextCriticalText.gameObject.SetActive(!isUnlock);
		nextSpeedText.gameObject.SetActive(!isUnlock);
		nextSkillText.gameObject.SetActive(!isUnlock);
		foreach (Text arrow in this.skillArrows) {
            arrow.gameObject.SetActive(false);
		}
    
		string ballNameKey = Game.instance.masterBallData [ballId, 1];
        Sprite icon = AtlasManager.dictSprites[Game.instance.masterBallData[ballId, 0]];
        this.iconImage.sprite = icon;
        // The real name and description show only when the highest unlocked value exceeds the
        // ball's unlock condition; otherwise the name is ??? and the description is the localized
        // unlock hint filled with that condition.
        nameText.text = Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId] ? LocalizationManager.dictionary[ballNameKey] : "???";
        skillText.text = Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId]?LocalizationManager.dictionary[ballNameKey + "_desc"] : LocalizationManager.GetReplacableString("ball_unlock_desc", new string[]{Config.BALL_UNLOCK_CON[ballId].ToString()});

        string catballInternalKey = Game.instance.masterBallData[ballId, 1];
        // The cost row is looked up with level clamped to 0 to 5, so level 6 still reads row 5.
        var costs = Config.Instance._catballCosts[catballInternalKey][Mathf.Clamp(level, 0, 5)];
        this.fragmentImage.sprite = LoadManager.LoadFragmentSprite("fragment_" + ballId);
        this.fragmentText.text = costs.fragment.ToString();
        this.fragmentText.color = hasEnoughFragments ? Color.white : Config.COLOR_RED;

        if (!isUnlock){
            string displayText = LocalizationManager.dictionary["view_ad_to_revive"];
            // Set anew on every upgrade shown, so it does not carry over to another ball's price.
            isFreeForOldUsers = false;
            // Ball 7 at level 0 or 1, while the store balance of rocket_ball is below 1, counts as
            // free, so its coin cost is skipped and the localized default text stays.
            if (ballId == 7 && StoreInventory.GetItemBalance("rocket_ball") < 1 && level <= 1)
            {
                isFreeForOldUsers = true;
            }
            // Level 6 takes the MAX branch, and a zero or negative endless price keeps the default
            // text.
            if (level < 6 && ShopItemAssets.BALL_PRICE_ENDLESS[ballId, level] > 0 && !isFreeForOldUsers)
            {
                displayText = costs.coin.ToString();
            }
            else if (level == 6)
            {
                displayText = "MAX";
            }
            coinText.text = displayText;
        }else{
            string displayText = LocalizationManager.dictionary["view_ad_to_revive"];
            // Unlocks check only the level 0 price.
            if (ShopItemAssets.BALL_PRICE_ENDLESS[ballId, 0] > 0)
            {
                displayText = costs.coin.ToString();
            }
            coinText.text = displayText;
        }
        this.coinText.color = hasEnoughCoin ? Color.white : Config.COLOR_RED;
        StarsUpdate(level);
        PropertiesUpdate(ballId, level);

        this.animator.SetTrigger("ShowUpgrade");
    }

    public void OnOK()
    {
        // Runs the callback passed to Show, if there is one, before the hide trigger.
        if (this.onOK != null)
            this.onOK();
        this.Hide();
    }

    public void OnNO()
    {
        this.Hide();
    }

    public void Hide()
    {
        this.animator.SetTrigger("HideUpgrade");
    }

    public void StarsUpdate(int level) {
        int cnt = 0;
        this._shiningStar = null;

        // Passing true includes inactive stars, so stars hidden by an earlier call are found
        // again. At level 3 the first two stars turn white, the third shows and pulses, and the
        // rest are hidden; level 0 lights none and nothing pulses.
        foreach (Image star in this.starsRoot.GetComponentsInChildren<Image>(true)) {
            if (cnt == level - 1)
            {
                this._shiningStar = star;
                star.gameObject.SetActive(true);
            }
            else
            {
                if (cnt < level)
                {
                    star.gameObject.SetActive(true);
                    star.color = Color.white;
                }
                else
                {
                    star.gameObject.SetActive(false);
                }
            }
            cnt++;
        }
    }
    void OnGUI()
    {
        // Runs on every GUI event, but acts only after PropertiesUpdate has recorded arrows and
        // the skill text has been laid out.
        if(this.arrowIndex.Count > 0 && this.skillText.cachedTextGenerator.characterCount > 0 && this.updateArrow){
            for (int i = 0; i < this.arrowIndex.Count; i++) {
                if (this.skillText.cachedTextGenerator.characterCount >= this.arrowIndex [i]) {
                    // arrowIndex points at the padding right after the changed number, so +3 reads
                    // the fourth padding space for x. arrowverts is the number's last character,
                    // and its quad of four vertices gives the vertical middle of the line.
                    UICharInfo charInfo = this.skillText.cachedTextGenerator.characters[(this.arrowIndex [i] + 3)];
                    int arrowverts = arrowIndex [i] - 1;
                    this.skillArrows[i].gameObject.SetActive(true);
                    // Dividing by the canvas scaleFactor turns the generator's scaled positions
                    // into local coordinates.
                    this.skillArrows [i].transform.localPosition = new Vector2(charInfo.cursorPos.x, (this.skillText.cachedTextGenerator.verts[arrowverts * 4].position.y + this.skillText.cachedTextGenerator.verts [arrowverts * 4 + 2].position.y) / 2.0f) / base.GetComponentInParent<Canvas>().scaleFactor;
                    this.skillArrows[i].text = this.arrowString[i];
                }
            }
        }
    }

    public void PropertiesUpdate(int ballId, int level) {
        // Level 0 means an unlock: level 1 stats are shown and no comparison is made. Property
        // rows are indexed by level minus 1, so levels run from 1 to 6.
        bool isUnlock = (level == 0);
        if (isUnlock)
        {
            level = 1;
        }
        string catballInternalKey = Game.instance.masterBallData [ballId, 1];

        Config.CatballProperties properties = Config.Instance._catballProperties[catballInternalKey][level - 1];
        string currentSkillDesc = LocalizationManager.GetReplacableString(catballInternalKey + "_skill_desc", properties.skillDesc);

        this.attackText.text = properties.attackDown + "~" + properties.attackUp;
        this.criticalText.text = properties.critical + "%";
        this.speedText.text = properties.speed.ToString();
        this.skillText.text = currentSkillDesc;

        var nextLevel = level + 1;
        if(nextLevel <= 6 && !isUnlock){
            var nextProperties = Config.Instance._catballProperties[catballInternalKey][nextLevel - 1];
            string nextSkillDesc = LocalizationManager.GetReplacableString(catballInternalKey + "_skill_desc", nextProperties.skillDesc);

            this.nextAttackText.text = nextProperties.attackDown + "~" + nextProperties.attackUp;
            this.nextCriticalText.text = nextProperties.critical + "%";
            this.nextSpeedText.text = nextProperties.speed.ToString();
            this.nextSkillText.text = nextSkillDesc;

            // The separate next-skill text stays hidden, because the changes are shown as arrows
            // inside skillText.
            this.nextSkillText.gameObject.SetActive(false);

            int curIndex = 0;
            int nextIndex = 0;
            string newDesc = string.Empty;

            this.arrowIndex = new List<int>();
            int commaCount = 0;
            string tempDesc = currentSkillDesc;
            // Counts both ASCII and full-width commas, so the copy loop below can insert a line
            // break after the last one.
            foreach(char c in tempDesc){
                if(c.CompareTo('，') == 0 || c.CompareTo(',') == 0){
                    commaCount++;
                }
            }
			// Each pass copies the current text up to the end of one number run (digits and dots)
			// and reads the matching run from the next text, skipping its other characters. For
			// 'Deals 10 damage, lasts 2s' against 'Deals 15 damage, lasts 2s', the first pass
			// gives 'Deals 10', records index 8 with the arrow value '15' and adds 7 spaces. The
			// next pass copies ' damage,', a line break, ' lasts ' and an unchanged '2'.
			while(curIndex < currentSkillDesc.Length && nextIndex < nextSkillDesc.Length){

				string numeralA = string.Empty;
				string numeralB = string.Empty;

				for (; curIndex < currentSkillDesc.Length; curIndex++)
				{
					char c = currentSkillDesc[curIndex];
					if (char.IsNumber(c) || c.CompareTo('.') == 0)
					{
						numeralA += c;
					}
					else
					{
						if (numeralA.Length > 0)
							break;

                        newDesc += c;
                        if (c.CompareTo('，') == 0 || c.CompareTo(',') == 0)
                        {
                            commaCount--;
                            if (commaCount == 0)
                                newDesc += '\n';
                        }


                    }
                }

				for (; nextIndex < nextSkillDesc.Length; nextIndex++)
				{
					char c = nextSkillDesc[nextIndex];
					if (char.IsNumber(c) || c.CompareTo('.') == 0)
					{
						numeralB += c;
					}
					else if(numeralB.Length > 0)
					{
						break;
                    }
                }

                // A changed number is followed by a gap of four spaces, then one space per
                // character of the new value, then one more, and the arrow Text holding numeralB
                // sits in that gap.
                if(numeralA.CompareTo(numeralB) != 0)
                {
                    newDesc += numeralA;
                    this.arrowIndex.Add(newDesc.Length);
                    newDesc += "    ";
                    for (int i = 0; i < numeralB.Length; i++)
                    {
                        newDesc += " ";
                    }
                    newDesc += " ";
                    this.arrowString.Add(numeralB);
                }
                else {
                    newDesc += numeralA;
                }

            }
            updateArrow = true;
            skillText.text = newDesc;
        }
		// The rarity frames come from the level 0 cost row; rare starts at 1, so rare 1 uses
		// element 0.
		var faceCost = Config.Instance._catballCosts[catballInternalKey][0];
		(this.iconImage.transform.parent.GetComponent<Image> ()).sprite = this.rareIconBgs[faceCost.rare - 1];
		(this.nameText.transform.parent.GetComponent<Image> ()).sprite = this.rareNameBgs[faceCost.rare - 1];
    }
}
