using System.Collections;

namespace Lanvedex
{
    using Network;
    using Network.Response;
    using UnityEngine;

    public class AnalyticsManager : MonoBehaviour
    {
        private const float PAUSE_TIME_MAX = 300;

        private bool isInit;

        private int sessionId;

        private float pauseLastTime;

        private void OnEnable()
        {
            DataManager.onUserInfoChenged += DataManager_OnUserInfoChenged;
        }

        private void OnDisable()
        {
            DataManager.onUserInfoChenged -= DataManager_OnUserInfoChenged;
        }

        private void OnApplicationPause(bool pause)
        {
            if(!isInit)
            {
                return;
            }

            if (pause == true)
            {
                pauseLastTime = Time.realtimeSinceStartup;

                if (sessionId > 0)
                {
                    StartCoroutine(SendingEndSession());
                }
            }
            else
            {
                if (Time.realtimeSinceStartup - pauseLastTime > PAUSE_TIME_MAX)
                {
                    StartCoroutine(ReceivingStartSession());
                }
            }
        }

        private void Init()
        {
            if (isInit)
            {
                return;
            }

            this.isInit = true;
            this.sessionId = 0;

            StartCoroutine(ReceivingStartSession());
        }

        private IEnumerator ReceivingStartSession()
        {
            this.sessionId = 0;

            Request request = SingletonMonoBehaviour<NetworkController>.Instance.StartSession();

            while (request.IsDone == false)
            {
                yield return null;
            }

            if (request.IsError == true)
            {
                yield break;
            }

            SessionBody body = request.GetResponse<SessionBody>();

            this.sessionId = body.data.session_id;
        }

        private IEnumerator SendingEndSession()
        {
            Request request = SingletonMonoBehaviour<NetworkController>.Instance.EndSession(sessionId);

            while (request.IsDone == false)
            {
                yield return null;
            }
        }

        private void DataManager_OnUserInfoChenged(UserInfo obj)
        {
            Init();
        }
    }
}
