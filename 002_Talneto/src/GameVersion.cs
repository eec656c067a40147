/*
 * Copies both build-number constants into ApplicationConstants during Unity's
 * subsystem-registration phase, before the first scene loads, so startup code can read them.
 */
using Talneto.BaselineZ.Platform.Unity.Application;
using UnityEngine;

public static class GameVersion
{
    public const string iOS_BuildNumber = "207";
    public const string Android_BuildNumber = "200207";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void Register()
    {
        ApplicationConstants.IosBuildNumber = iOS_BuildNumber;
        ApplicationConstants.AndroidBuildNumber = Android_BuildNumber;
    }
}
