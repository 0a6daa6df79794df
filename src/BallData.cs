using System;

/// <summary>
/// An owned cat ball. exp is its upgrade (star) count, 0 to 5; Game.getBallLv and getBallSkillLv
/// turn it into the ball level and skill level.
/// </summary>
[Serializable]
public class BallData
{
    public int exp;
    public int skillExp;

    // A ball's stars are its exp.
    public int star
    {
        get { return exp; }
    }

    public BallData(int exp, int skillExp)
    {
        this.exp = exp;
        this.skillExp = skillExp;
    }
}
