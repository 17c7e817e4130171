// Looker.cs opens this namespace. What a person watches comes from Knows.nearestWatchable, so
// the namespace holds nothing yet.
namespace Watchables
{
}
