using Xunit;

namespace Jalrovik.Tests
{
    public class ConfigUpdaterTests
    {
    }
}
