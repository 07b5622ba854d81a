/*
 * Whether the backend runs as a console process or as a service.
 */
namespace VeltaZa;

enum HostMode
{
	Console = 0,
	Service = 1
}
