/// <summary>
/// Store action button states and store item states, from stored to installed.
/// </summary>
public enum StoreActionButtonState
{
    Undefined,
    Buy,
    Wait,
    Download,
    Pause,
    Open
}

public enum StoreItemState
{
    Stored,
    StoreItemBought,
    Installed
}
