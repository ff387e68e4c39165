using PoutryApps.Views.Farm;
using Xunit;

namespace PoutryApps.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public async Task LogIn_GoodPasswordReachesFarmPage_EmptyOrWrongOneDoesNot()
        {
            await Do("type 1 admin", "tap 4");
            Assert.Contains(Alerts, a => a.Contains("Please enter"));

            await LogIn("admin", "wrong");
            Assert.Contains(Alerts, a => a.Contains("Could not log in"));
            Assert.IsNotType<FarmView>(Current);

            await LogIn();
            await Until(() => Current is FarmView);
            Assert.Contains("Trại gà Bình Minh", Screen);
        }
    }
}
