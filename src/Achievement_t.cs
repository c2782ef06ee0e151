/// <summary>
/// One achievement record: its type and progress 0-100. A class, so a row of the achievements
/// screen that holds it shows the manager's later changes.
/// </summary>
public class Achievement_t
{
    public AchievementType type;
    public int progress;
}
