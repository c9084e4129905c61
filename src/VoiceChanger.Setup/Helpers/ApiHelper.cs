/*
 * Sends HTTP GET requests built from a base URL, an endpoint path and an object whose public
 * properties become the query string, and returns the response body as text. GetApiResponseAsync
 * builds the URL with BuildRequestUrl, sends it, and turns a non-success status into an
 * HttpRequestException. RetryHttpGetAsync calls it in a loop and waits two seconds after each
 * HttpRequestException.
 */
using System;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;

namespace VoiceChanger.Setup.Help
{
    public class ApiHelper
    {
        private readonly HttpClient _httpClient;
        private readonly string _baseUrl;

        public ApiHelper(string baseUrl)
        {
            _httpClient = new HttpClient();
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Any HttpRequestException, including the one raised for a non-success status, is rethrown
        /// as a new one that carries the inner message. Other exception types pass through
        /// unchanged.
        /// </summary>
        public async Task<string> GetApiResponseAsync(string endpoint, object parameters)
        {
            // 拼接请求的URL
            string requestUrl = BuildRequestUrl(endpoint, parameters);

            try
            {
                // 发送GET请求
                using (HttpResponseMessage response = await _httpClient.GetAsync(requestUrl))
                {
                    // 检查响应是否成功
                    if (response.IsSuccessStatusCode)
                    {
                        // 读取响应内容
                        string content = await response.Content.ReadAsStringAsync();
                        return content;
                    }
                    else
                    {
                        throw new HttpRequestException($"请求失败: {response.StatusCode}");
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                throw new HttpRequestException("HTTP请求异常: " + ex.Message);
            }
        }

    /// <summary>
    /// retryCount is the total number of attempts: with 3, up to three requests are sent, with a
    /// 2-second wait after each failure including the last. Zero or a negative count sends nothing
    /// and throws at once.
    /// </summary>
    public async Task<string> RetryHttpGetAsync(string endpoint, object parameters, int retryCount)
        {
            int currentRetry = 0;
            while (currentRetry < retryCount)
            {
                try
                {
                    // 发送GET请求到指定的URL
                    return await GetApiResponseAsync(endpoint, parameters);
                }
                catch (HttpRequestException)
                {
                    // 请求失败时进行重试
                    currentRetry++;
                    Console.WriteLine($"请求失败，重试次数：{currentRetry}");
                    await Task.Delay(2000); // 这里使用2秒延迟
                }
            }

            throw new HttpRequestException($"达到最大重试次数({retryCount})，仍然无法成功获取响应。");
        }

    private string BuildRequestUrl(string endpoint, object parameters)
        {
            // Each public property becomes name=value, with the value escaped and null sent as
            // empty text, so new { name = "a b" } gives name=a%20b.
            string queryString = string.Join("&", parameters.GetType().GetProperties().Select(prop => $"{prop.Name}={Uri.EscapeDataString(prop.GetValue(parameters)?.ToString() ?? "")}"));
            // Slashes are trimmed on both sides so exactly one slash joins base and endpoint, and
            // the "?" is added even when the query is empty.
            string requestUrl = $"{_baseUrl.TrimEnd('/')}/{endpoint.Trim('/')}?{queryString}";
            return requestUrl;
        }
    }
}
