/*
 * Result codes for SDK calls: zero is success, while values from 100 mark the failure kinds.
 */
namespace Kayac.Lobi.SDK
{
	public enum APIStatusCode
	{
		Success = 0,
        NetworkError = 100,
        ResponseError = 101,
        FatalError = 102,
	}
}
