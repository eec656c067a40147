using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.AIIntegration
{
    /// <summary>
    /// The client of the AI service of the server the user signed in to: it sends a question with
    /// the assistant type and the project's assistant key, and returns the answer.
    /// </summary>
    public class AIConnection : MonoBehaviour
    {
        private static readonly HttpClient s_http = new HttpClient();

        private IBaselineZCloudService m_cloud;

        [Inject]
        private void Construct(IBaselineZCloudService cloud)
        {
            m_cloud = cloud;
        }

        public async Task<AIResponse> GetResponse(string question, AssistantType assistantType, string assistantKey)
        {
            var request = new { Question = question, AssistantType = assistantType.ToString(), AssistantKey = assistantKey };
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using (var response = await s_http.PostAsync(m_cloud.ConnectedServer.Url.TrimEnd('/') + "/api/assistant", content))
            {
                return JsonConvert.DeserializeObject<AIResponse>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
