using UnityEngine;

/// <summary>
/// The white cat, the default cat (the punk and robot cats derive from it). Each hit of its ball
/// gives SP by the ball's charge and combo, and raises the combo's batting bonus. When the fever
/// gauge fills (EventManager.onFeverStart) it fevers for feverTimeLength seconds, then ends the
/// fever through EventManager.FeverEnd.
/// </summary>
public class WhiteCatCtrl : PlayerCtrl
{
	public float feverTimeLength = 10f;
	/// <summary>
	/// Factor on the SP of a hit.
	/// </summary>
	public float spBonusRat = 1f;

	private float feverTimeLeft = 0f;

	public override void Start()
	{
		base.Start();
		EventManager.onFeverStart += OnFeverStart;
	}

	void OnDestroy()
	{
		EventManager.onFeverStart -= OnFeverStart;
	}

	public virtual void OnFeverStart()
	{
		fevering = true;
		feverTimeLeft = feverTimeLength;
	}

	protected override void Update()
	{
		base.Update();
		if (fevering)
		{
			feverTimeLeft -= Time.deltaTime;
			if (feverTimeLeft <= 0f)
			{
				fevering = false;
				EventManager.FeverEnd();
			}
		}
	}

	public override void AddComboAndSkillPoint(bool addSP = true)
	{
		if (addSP && !IsInSkilling())
		{
			float gain = CalculateSPAccordingToCombo() * spBonusRat;
			// Item 0 gives 1.5 times the SP.
			if (Game.instance.activeGameItem[0])
			{
				gain *= 1.5f;
			}
			AddSp(gain);
		}
		addAttackBonusOfCombo();
		AddHitCount();
	}

	/// <summary>
	/// The current ball's SP charge at its level, times its combo bonus.
	/// </summary>
	public float CalculateSPAccordingToCombo()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null)
		{
			return 0f;
		}
		return ball.spCharge[ball.level] * ComboBonus(ball);
	}

	/// <summary>
	/// One more hit in the current ball's combo; the combo's bonus makes its next strikes faster
	/// (BallCtrl.swipeBonus) until the combo ends.
	/// </summary>
	public void addAttackBonusOfCombo()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null)
		{
			return;
		}
		ball.comboCount++;
		ball.swipeBonus = ComboBonus(ball);
	}

	/// <summary>
	/// bonusOfCombo of the highest bonusOfComboCondition the combo has reached, else 1.
	/// </summary>
	private float ComboBonus(BallCtrl ball)
	{
		float bonus = 1f;
		int count = Mathf.Min(ball.bonusOfComboCondition.Length, ball.bonusOfCombo.Length);
		for (int i = 0; i < count; i++)
		{
			if (ball.comboCount >= ball.bonusOfComboCondition[i])
			{
				bonus = ball.bonusOfCombo[i];
			}
		}
		return bonus;
	}
}
