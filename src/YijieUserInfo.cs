/// <summary>
/// A plain holder of role, picture, user-type and zone fields with no behaviour.
/// </summary>
public class YijieUserInfo
{

    public string gameRoleID;
    public string gameRoleName;
    public string gameRoleGender;
    public string pictureSmall;
    public string pictureLarge;
    public int userType;
    public string gameRoleLevel;
    public string zoneId;
    public string zoneName;

}
