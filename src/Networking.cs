// The game's own networking namespace, which Rider, Projectile and PlayerLocalController import.
namespace Networking
{
}
