/// <summary>
/// Counters of one wave, written as one tab-separated line of wave_log.txt (the "wave" upload of
/// QCloudLogUploader) when the wave ends.
/// </summary>
public class WaveLogData
{
    /// <summary>
    /// Written as its number, so entries must only be appended.
    /// </summary>
    public enum ResultCode
    {
        Win,
        Lose,
        Retire,
        TimeOut,
        ForceQuit,
    }

    public ResultCode resultCode;
    public int catId;
    public int playCnt;
    public int waveCnt;
    public int hp;
    public float sp;
    public int enemyKilledCnt;
    public int firstBallSkillCnt;
    public int secondBallSkillCnt;
    public int skillCnt;
    public int switchCnt;
    public int bulletCntAll;
    public int bulletCntBatting;

    public WaveLogData()
    {
        ResetWaveLogData();
    }

    public void ResetWaveLogData()
    {
        resultCode = ResultCode.Win;
        catId = 0;
        playCnt = 0;
        waveCnt = 0;
        hp = 0;
        sp = 0f;
        enemyKilledCnt = 0;
        firstBallSkillCnt = 0;
        secondBallSkillCnt = 0;
        skillCnt = 0;
        switchCnt = 0;
        bulletCntAll = 0;
        bulletCntBatting = 0;
    }

    /// <summary>
    /// Version, Unix seconds, then the fields; every field ends with a tab, as in the other logs.
    /// </summary>
    public void SaveWaveLogData()
    {
        string info = string.Empty;
        info = info + "1.0.6" + "\t";
        info = info + Common.GetNowTimeSecondsSince1970().ToString() + "\t";
        info = info + playCnt.ToString() + "\t";
        info = info + catId.ToString() + "\t";
        info = info + waveCnt.ToString() + "\t";
        info = info + ((int)resultCode).ToString() + "\t";
        info = info + hp.ToString() + "\t";
        info = info + sp.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t";
        info = info + enemyKilledCnt.ToString() + "\t";
        info = info + firstBallSkillCnt.ToString() + "\t";
        info = info + secondBallSkillCnt.ToString() + "\t";
        info = info + skillCnt.ToString() + "\t";
        info = info + switchCnt.ToString() + "\t";
        info = info + bulletCntAll.ToString() + "\t";
        info = info + bulletCntBatting.ToString() + "\t";

        Game.instance.WriteLogData("wave_log.txt", info);
    }
}
