/*
 * Holds a decoded service response with its HTTP status, success flag and network-failure flag.
 */
using System.Net;

namespace JallaRex.Client {
  public class QueryResultWrapper<T>
  {
    public T QueryResult { get; set; }

    public HttpStatusCode ResultCode { get; set; }

    public bool Success { get; set; }

    public bool NetworkExceptionOccured { get; set; }
  }
}
