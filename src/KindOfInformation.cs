/// <summary>
/// Kind of pointer TutorialManager.ShowTutorial(Vector2, KindOfInformation) shows: a pointer with no
/// message of its own.
/// </summary>
public enum KindOfInformation
{
    Information,
}
