/*
 * Asynchronously loads one page of results by its integer page number.
 */
using System.Threading.Tasks;

namespace VeltaZa;

interface IPageLoader
{
	Task<PageResult> LoadPageAsync(int page);
}
