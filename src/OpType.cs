/// <summary>
/// TestingPlayableAsset 的操作: Add spawns "new go", Remove destroys it.
/// </summary>
public enum OpType
{
    Add,
    Remove
}
