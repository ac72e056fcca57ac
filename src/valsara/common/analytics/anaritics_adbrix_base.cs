/*
 * The base MonoBehaviour for the platform analytics components. It holds the pending purchase
 * record that subclasses fill and clear, and it tracks the launch count and app version in
 * PlayerPrefs. Awake and each resume from pause raise the stored open count until it reaches
 * three. Each of them also restarts a coroutine that waits 600 real-time seconds and then ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace valsara.common.analytics
{
	public class anaritics_adbrix_base : MonoBehaviour
	{

		/// <summary>
		/// Filled in selectIAPContent. start is set by startBuyIAP, and the platform subclasses
		/// drop the record after completion or failure.
		/// </summary>
		protected class purchasObj
		{
			public bool start;
			public string itemName;
			public string itemCategory;
			public string itemID;
			public int itemPrice;
			public string currencyCode;
			public double value;
		}

		static readonly int TAERGET_VIST_TIME = 3;
		static readonly float COUNT_WAIT_TIME = 600f;

		protected purchasObj purchas;

		private Coroutine countTimeCorutine;

		/// <summary>
		/// -1 means not loaded yet. A missing key loads as 0.
		/// </summary>
		private int _openAppCount = -1;
		private int openAppCount
		{
			get
			{
				if (_openAppCount == -1)
				{
					_openAppCount = 0;
					if (PlayerPrefs.HasKey(AnariticsSetting.PP_APP_OPEN_COUNT))
					{
						_openAppCount = PlayerPrefs.GetInt(AnariticsSetting.PP_APP_OPEN_COUNT);
					}
				}
				return _openAppCount;
			}
			set
			{
				_openAppCount = value;
				PlayerPrefs.SetInt(AnariticsSetting.PP_APP_OPEN_COUNT, _openAppCount);
			}
		}

		private string _appVersion = string.Empty;
		protected string appVersion
		{
			get
			{
				if (_appVersion == string.Empty)
				{
					_appVersion = PlayerPrefs.GetString(AnariticsSetting.PP_APP_VERSION, string.Empty);
				}
				return _appVersion;
			}
			set
			{
				_appVersion = value;
				PlayerPrefs.SetString(AnariticsSetting.PP_APP_VERSION, _appVersion);
			}
		}

		protected virtual void Awake()
			{

			// Capped at 3. For example, a stored 2 becomes 3, and 3 stays 3.
			if (openAppCount < TAERGET_VIST_TIME)
			{
				openAppCount++;
			}

			countTimeCorutine = StartCoroutine(realTimeTimer());
			
			// After Awake, the stored version always equals Application.version.
			if (appVersion == string.Empty)
			{
				appVersion = Application.version;
			} else if(appVersion != Application.version)
			{
				appVersion = Application.version;
			}
		}
		

		protected virtual void OnApplicationPause(bool pauseStatus)
		{
			// Runs only on resume, not on pause.
			if (!pauseStatus)
				{
				//復帰した時
				if (openAppCount < TAERGET_VIST_TIME)
				{
					openAppCount++;
				}				
				// Stops the old timer so that only one runs at a time.
				if (countTimeCorutine != null)
				{
					StopCoroutine(countTimeCorutine);
				}
				countTimeCorutine = StartCoroutine(realTimeTimer());
			}
		}


		private IEnumerator realTimeTimer()
		{
			yield return new WaitForSecondsRealtime(COUNT_WAIT_TIME);
		}
	}
}
