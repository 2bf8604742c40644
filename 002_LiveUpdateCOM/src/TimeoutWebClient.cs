using System;
using System.Net;

namespace LiveUpdateCOM
{
  // A WebClient whose requests give up after Timeout milliseconds ([Internet] timeout in program.ini is in seconds);
  // part 3's LiveUpdateCOM compiles this file too.
  internal class TimeoutWebClient : WebClient
  {
    public int Timeout;

    protected override WebRequest GetWebRequest(Uri address)
    {
      var request = base.GetWebRequest(address);
      request.Timeout = Timeout;
      return request;
    }
  }
}
