using System.Collections.Generic;

namespace JALNEDOR
{
	//--------------------------------------------------------------//
	// Public : Enum
	//--------------------------------------------------------------//

	/// <summary>
	/// Android Permissions
	/// </summary>
	/// <remarks>
	/// https://developer.android.com/reference/android/Manifest.permission.html
	/// </remarks>
	public enum Permission
	{
		/// <summary>
		/// Member order gives values 0 to 23, and the names match Android manifest permission
		/// names. Inserting or reordering a member changes every later value.
		/// </summary>
		ACCESS_COARSE_LOCATION,
		ACCESS_FINE_LOCATION,
		ADD_VOICEMAIL,
		BODY_SENSORS,
		CALL_PHONE,
		CAMERA,
		GET_ACCOUNTS,
		PROCESS_OUTGOING_CALLS,
		READ_CALENDAR,
		READ_CALL_LOG,
		READ_CONTACTS,
		READ_EXTERNAL_STORAGE,
		READ_PHONE_STATE,
		READ_SMS,
		RECEIVE_MMS,
		RECEIVE_SMS,
		RECEIVE_WAP_PUSH,
		RECORD_AUDIO,
		SEND_SMS,
		USE_SIP,
		WRITE_CALENDAR,
		WRITE_CALL_LOG,
		WRITE_CONTACTS,
		/// <summary>
		/// Last member, value 23. Add new permissions after it.
		/// </summary>
		WRITE_EXTERNAL_STORAGE
	};

	//--------------------------------------------------------------//
	// Public : Interface
	//--------------------------------------------------------------//

	/// <summary>
	/// Permissions Listener
	/// </summary>
	public interface IRequestPermissionsEvent
	{
		/// <summary>
		/// Success
		/// </summary>
		/// <param name="successPermissions">Success permissions.</param>
		void Success( List<Permission> successPermissions );

		/// <summary>
		/// Failure
		/// </summary>
		/// <param name="failurePermissions">Failure permissions.</param>
		void Failure( List<Permission> failurePermissions );
	}
}
