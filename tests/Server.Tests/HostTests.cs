using System.Net;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class HostTests
    {
        private readonly Client _client;

        public HostTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        [Fact]
        public void StartedHostAnswersKnownRequestsAndRefusesUnknownOnes()
        {
            Assert.Equal(HttpStatusCode.OK, _client.Post("GetServerConfigRequest").Status);
            Assert.Equal(HttpStatusCode.NotFound, _client.Post("NoSuchRequest").Status);
        }
    }
}
