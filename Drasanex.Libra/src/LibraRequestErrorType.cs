/*
 * Classifies a server error by its exception id; see LibraRequestUtil.GetErrorType.
 */
namespace Drasanex.Libra {
	public enum LibraRequestErrorType {
		Unauthenticated = 0,
		Unauthorized = 1,
		Other = 2,
	}
}
