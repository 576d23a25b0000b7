/*
 * Queries a device registry service over HTTP: one method POSTs a device identifier as JSON to the
 * Devices path, the other GETs the latest driver for a device type, platform and channel. Both
 * build URIs from ServiceUrl, decode the JSON body only on a success status, and return the
 * status, success and network-failure flags in a QueryResultWrapper.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TormeVex.Common.DeviceRegistryService.QueryResults;
using TormeVex.Common.DeviceRegistryService.StatusCodes;

namespace JallaRex.Client
{
  public class DeviceServiceClient {
    /// <summary>
    /// Read at each call, so changing it redirects later requests; paths are appended to it as-is.
    /// </summary>
    public string ServiceUrl { get; set; }

    public DeviceServiceClient(string endpointUrl) {
      ServiceUrl = endpointUrl;
    }

    public async Task<QueryResultWrapper<DeviceRegisterQueryResult>> GetMouseInformationAsync(DeviceIdentifier identifier) {
      // A new client per call, disposed when the method returns.
      using var client = new HttpClient();
      var output = new QueryResultWrapper<DeviceRegisterQueryResult>();
      try {
        //actual request
        using var response = await client.PostAsync(new Uri(ServiceUrl + "/Devices"), new StringContent(JsonConvert.SerializeObject(identifier), Encoding.UTF8, "application/json"));
        output.ResultCode = response.StatusCode;
        output.Success = response.IsSuccessStatusCode;
        // On a failure status QueryResult keeps its default, while ResultCode still holds the
        // status.
        if (output.Success) {
          var content = await response.Content.ReadAsStringAsync();
          output.QueryResult = JsonConvert.DeserializeObject<DeviceRegisterQueryResult>(content);
        }
        return output;
      } catch (HttpRequestException ex) {
        // Only HttpRequestException is caught, leaving ResultCode at its default 0; other
        // exceptions, such as JSON errors, propagate.
        return new QueryResultWrapper<DeviceRegisterQueryResult> {
          Success = false,
          NetworkExceptionOccured = true
        };
      }
    }

    public async Task<QueryResultWrapper<DriverQueryResult>> GetLatestDriverInformationAsync(DeviceTypeEnum deviceType, PlatformTypeEnum platform, ReleaseChannelEnum channel=ReleaseChannelEnum.Public, string token="") {
      using var client = new HttpClient();
      var output = new QueryResultWrapper<DriverQueryResult>();
      try {
        //actual request
        var requestUri = new Uri($"{ServiceUrl}/Drivers?deviceType={deviceType}&platform={platform}&channel={channel}");
        if (channel != ReleaseChannelEnum.Public) {
          // Non-public channels send the Token header, with an empty value when no token is
          // passed.
          client.DefaultRequestHeaders.Add("Token", token);
        }
        using var response = await client.GetAsync(requestUri);
        output.Success = response.IsSuccessStatusCode;
        output.ResultCode = response.StatusCode;
        if (output.Success) {
          var content = await response.Content.ReadAsStringAsync();
          output.QueryResult = JsonConvert.DeserializeObject<DriverQueryResult>(content);
        }
        return output;
      } catch (HttpRequestException ex) {
        return new QueryResultWrapper<DriverQueryResult> {
          Success = false,
          NetworkExceptionOccured = true
        };
      }
    }

  }
}
