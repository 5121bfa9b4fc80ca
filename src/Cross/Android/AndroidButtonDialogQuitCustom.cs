/*
 * A quit-dialog button whose positive choice asks MainManager to quit the application.
 */
using UnityEngine;

namespace Cross.Android
{
	[ExecuteInEditMode]
	public class AndroidButtonDialogQuitCustom : AndroidButtonDialogQuit
	{
	
		void Positive() 
		{
			MainManager.instance.ApplicationQuit();
		}
	}
}
