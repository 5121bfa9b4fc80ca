using UnityEngine;
using LitJson;

namespace JALNEDOR.Json
{
	/// <summary>
	/// Connecting is 0, the default, so an unset status reads as in progress.
	/// </summary>
	public enum JsonConnectionStatus
	{
		Connecting,
		Success,		// Return OK Json Text.
		Failure,		// Return BAD Json Text.
		Error,			// Catch Exception.
		WWWError,		// HTTP Error.
		JsonLack,		// Result Was Empty.
		JsonDeserializationFailure,	// Deserialization Failure.
        TimeOut,
	}
}
