/// <summary>
/// Named by SkeletonAi's using static; it has no members.
/// </summary>
public class PlayerInput_2D
{
}
