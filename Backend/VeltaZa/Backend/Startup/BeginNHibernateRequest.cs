using Microsoft.Extensions.Logging;
using NHibernate;
using System.Threading.Channels;

namespace VeltaZa.Backend.Startup
{
	internal partial class BeginNHibernateRequest
	{
	}
}
