/// <summary>
/// Three moments at which a script may be invoked, numbered zero to two.
/// </summary>
public enum ScriptInvokationTimePoint {
    ON_FIRST_UPDATE,
    ON_TRIGGER_ENTER,
    EXTERNAL
}
