namespace Brimeto.CsdManagementWrapper {
/// <summary>
/// Crosses to native code as a plain int; no caller names a member.
/// </summary>
public enum csmWellKnownTextStyle {
}

}
