/// <summary>
/// Two-state status with values Online (0) and OffLine (1).
/// </summary>
public enum ControllerStatus
    {
        Online,

        OffLine,

    }
