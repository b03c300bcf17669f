namespace Brimeto.CsdManagementWrapper {
/// <summary>
/// Status of every csm call. Zero is success; the native integer is cast straight to this type,
/// so an unlisted code still arrives as a bare number.
/// </summary>
public enum csmErrorCode {
  csmErrorCode_OK = 0,
  csmErrorCode_Failed,
  CSM_E_NOTFOUND
}

}
