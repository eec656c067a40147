namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The kind of application and device the program runs as.
    /// </summary>
    public enum ApplicationType
    {
        Editor,
        Desktop,
        PC,
        PCVR,
        PCIGLOO,
        Igloo,
        VR,
        MR,
        HEAD,
        HeadXR,
        OCULUS,
        Oculus,
        Quest,
        HoloLens,
        Hololens,
        HoloISB,
        ARFOUNDATION,
        Android,
        iOS,
        WebGL,
        ReadOnly
    }
}
