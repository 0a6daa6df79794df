/// <summary>
/// Cat ids in the order of Game.masterCat (0 is the white cat).
/// </summary>
public enum CatId
{
    PUNK = 1,
    ROBOT = 2,
    DOG = 3,
}
