namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// What the application is busy with. None is the same state as NONE.
    /// </summary>
    public enum ProgressType
    {
        NONE,
        LOADING,
        PRELOAD,
        SETTINGUP,
        SETTINGUP_PRESENTATION,
        SAVING,
        PlaceRoom,
        RenameRoom,
        RemoveRoom,
        HazardMesh,
        Directory,
        None = NONE
    }
}
