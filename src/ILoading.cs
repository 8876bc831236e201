/// <summary>
/// Adds no members to StateGraphMB; all of its behaviour comes from that base.
/// </summary>
public class ILoading : StateGraphMB {
}
