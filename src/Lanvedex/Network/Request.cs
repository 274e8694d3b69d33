using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace Lanvedex.Network
{
    /// <summary>
    /// Запрос к серверу: UnityWebRequest и разбор ответа ({"code", "message", "salt2", "data"}).
    /// Код 0 - ответа нет (ошибка сети), код ответа не 200 - ошибка сервера.
    /// </summary>
    public class Request
    {
        #region Fields

        private Action<Request> onDone;
        private bool isDone;
        private bool isParsed;
        private JObject json;

        #endregion

        #region Properties

        public UnityWebRequest UnityWebRequest { get; private set; }

        /// <summary>
        /// Запрос завершён (при завершении один раз вызывается onDone).
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (!isDone && UnityWebRequest.isDone)
                {
                    isDone = true;
                    onDone?.Invoke(this);
                }
                return isDone;
            }
        }

        public bool IsError
        {
            get { return UnityWebRequest.isNetworkError || UnityWebRequest.isHttpError || ResponseCode != 200; }
        }

        /// <summary>
        /// Код из ответа сервера; 0, если ответа нет; код HTTP, если ответ не тело Response (бандлы).
        /// </summary>
        public int ResponseCode
        {
            get
            {
                if (UnityWebRequest.isNetworkError)
                {
                    return 0;
                }
                var body = GetJson();
                return body != null ? (int)body["code"] : (int)UnityWebRequest.responseCode;
            }
        }

        public string ResponseMessage
        {
            get
            {
                var body = GetJson();
                return body != null ? (string)body["message"] : UnityWebRequest.error ?? "";
            }
        }

        #endregion

        #region Methods

        public Request(UnityWebRequest unityWebRequest, Action<Request> onDone = null)
        {
            UnityWebRequest = unityWebRequest;
            this.onDone = onDone;
            UnityWebRequest.SendWebRequest();
        }

        /// <summary>
        /// Тело ответа; без ответа сервера - тело с кодом 0 и текстом ошибки.
        /// </summary>
        public T GetResponse<T>() where T : Response.Body
        {
            var body = GetJson();
            if (body != null)
            {
                return body.ToObject<T>();
            }
            var response = Activator.CreateInstance<T>();
            response.code = ResponseCode;
            response.message = ResponseMessage;
            return response;
        }

        private JObject GetJson()
        {
            if (!isParsed && UnityWebRequest.isDone)
            {
                isParsed = true;
                try
                {
                    json = JsonConvert.DeserializeObject<JObject>(UnityWebRequest.downloadHandler.text ?? "", new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                    if (json["code"] == null)
                    {
                        json = null;
                    }
                }
                catch (Exception)
                {
                    json = null;
                }
            }
            return json;
        }

        #endregion
    }
}
