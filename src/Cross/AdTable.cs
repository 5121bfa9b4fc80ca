/*
 * Holds a table of ad settings as an array of Status records, each carrying an id, an active flag,
 * up to ten integer A/B slots and five strings, alongside two bool state flags. Both the params
 * constructor and the List property store the caller's array by reference into list, so the table
 * and the caller share the same array and see each other's changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cross{
	// AdTable 広告表示管理
	public class AdTable{

		// 広告
	public class Status{
			// 広告ID
		public int             id;
			// 有効フラグ
		public int             active;
			// A/B割り当て
		public int             state01;
		/// <summary>
		/// state06 to state10 are only filled by the seventeen-argument constructor; every other
		/// constructor leaves them at 0.
		/// </summary>
		public int             state02;
		public int             state03;
		public int             state04;
		public int             state05;
		public int             state06;
		public int             state07;
		public int             state08;
		public int             state09;
		public int             state10;
			// 文字列
		public string          string01;
		public string          string02;
		public string          string03;
		public string          string04;
		public string          string05;

            // コンストラクタ
		public Status(){}
		/// <summary>
		/// Copies only state01 to state05, so a record built here cannot be told apart from one
		/// given explicit zeros for state06 to state10.
		/// </summary>
		public Status(
			int	   id,
			int    active,
			int    state01,
			int    state02,
			int    state03,
			int    state04,
			int    state05,
			string string01,
			string string02,
			string string03,
			string string04,
			string string05){

			this.id      = id;
			this.active  = active;
			this.state01 = state01;
			this.state02 = state02;
			this.state03 = state03;
			this.state04 = state04;
			this.state05 = state05;
			this.string01 = string01;
			this.string02 = string02;
			this.string03 = string03;
			this.string04 = string04;
			this.string05 = string05;
		}
		public Status(
			int	   id,
			int    active,
			int    state01,
			int    state02,
			int    state03,
			int    state04,
			int    state05,
			int    state06,
			int    state07,
			int    state08,
			int    state09,
			int    state10,
			string string01,
			string string02,
			string string03,
			string string04,
			string string05){

			this.id      = id;
			this.active  = active;
			this.state01 = state01;
			this.state02 = state02;
			this.state03 = state03;
			this.state04 = state04;
			this.state05 = state05;
			this.state06 = state06;
			this.state07 = state07;
			this.state08 = state08;
			this.state09 = state09;
			this.state10 = state10;
			this.string01 = string01;
			this.string02 = string02;
			this.string03 = string03;
			this.string04 = string04;
			this.string05 = string05;
		}
        }

            	// 設定値
		public Status[]        list;
            // 状態
		public bool            status;
		public bool            eof;

		
		#region コンストラクタ

		/// <summary>
		/// Leaves list null, so List returns null until it is assigned.
		/// </summary>
		public AdTable(){}
		/// <summary>
		/// With two records, AdTable(a, b) stores a new two-element array; passing an existing
		/// Status[] stores that same array, and passing an explicit null stores null.
		/// </summary>
		public AdTable(params Status[] status){
			List = status;
		}
		
		#endregion

		#region Property

		/// <summary>
		/// The constructor assigns through this virtual property, so a subclass override runs
		/// before the subclass constructor body has executed.
		/// </summary>
		public virtual Status[] List {
			get{ return list; }
			set{ list = value; }
		}

		#endregion

	}
	
}
