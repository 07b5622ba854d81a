using System.Net;
using Xunit;
using static Backend.Tests.SearchControllerTests;

namespace Backend.Tests;

/// <summary>
/// The api/Search/[action] controller (010 gh_eval.cs) through the running program: SearchV2 and SearchTree answer the files
/// of an added folder, MoreSimilarPrivate the files like a given one.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class SearchActionTests
{
    [Fact]
    public async Task Running_program_answers_SearchV2_SearchTree_and_similar_files()
    {
        var folder = Directory.CreateTempSubdirectory("search-actions-").FullName;
        File.WriteAllText(Path.Combine(folder, "walrus.txt"), "the arctic walrus swims under the ice and the walrus eats clams");
        File.WriteAllText(Path.Combine(folder, "seal.txt"), "a seal swims under the arctic ice and eats fish");
        File.WriteAllText(Path.Combine(folder, "giraffe.txt"), "a tall giraffe eats leaves on the savanna");
        var (host, client) = await StartAsync();
        try
        {
            var (status, body) = await Post(client, "api/search-sources/add", new { path = folder });
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                await Task.Delay(500); // the database may still be starting
                (status, body) = await Post(client, "api/search-sources/add", new { path = folder });
            }
            Assert.True(status == HttpStatusCode.OK, body.ToString());

            var query = new { queryTextGroup = new { items = new[] { new { text = "walrus or giraffe" } } } };
            (status, body) = await Post(client, "api/Search/SearchV2", query);
            for (var i = 0; i < 60 && (status != HttpStatusCode.OK || !body.TryGetProperty("items", out var found) || found.GetArrayLength() < 2); i++)
            {
                await Task.Delay(500); // the folder's setup writes the index
                (status, body) = await Post(client, "api/Search/SearchV2", query);
            }
            Assert.True(status == HttpStatusCode.OK, body.ToString());
            Assert.Equal(["giraffe.txt", "walrus.txt"], Names(body.GetProperty("items")));
            Assert.Equal(2, body.GetProperty("pagination").GetProperty("total").GetInt32());

            // a tree: arctic AND (clams OR fish)
            (status, body) = await Post(client, "api/Search/SearchTree", new
            {
                query = new
                {
                    kind = 0, @operator = 0, items = new object[]
                    {
                        new { kind = 10, keyword = new { text = "arctic" } },
                        new { kind = 0, @operator = 10, items = new[] { new { kind = 10, keyword = new { text = "clams" } }, new { kind = 10, keyword = new { text = "fish" } } } },
                    },
                },
            });
            Assert.True(status == HttpStatusCode.OK, body.ToString());
            Assert.Equal([Path.Combine(folder, "seal.txt"), Path.Combine(folder, "walrus.txt")],
                body.GetProperty("items").EnumerateArray().Select(item => item.GetProperty("fullPath").GetString()).Order());

            // Engine2's checks (SearchTreeQueries): a keyword on a field the tree search does not take is refused
            (status, body) = await Post(client, "api/Search/SearchTree", new
            {
                query = new { kind = 10, keyword = new { text = "arctic", fieldNames = new[] { "Size" } } },
            });
            Assert.NotEqual(HttpStatusCode.OK, status);
            Assert.StartsWith("当前结构化搜索仅支持", body.GetProperty("error").GetProperty("message").GetString());

            // like the walrus notes: the seal's (arctic, ice, swims), not the giraffe's; the walrus file itself is left out
            (status, body) = await Post(client, "api/Search/MoreSimilarPrivate", new { filePath = Path.Combine(folder, "walrus.txt") });
            Assert.True(status == HttpStatusCode.OK, body.ToString());
            Assert.Equal("seal.txt", body.GetProperty("items").GetProperty("items")[0].GetProperty("name").GetString());
            Assert.DoesNotContain("walrus.txt", Names(body.GetProperty("items").GetProperty("items")));
            Assert.Contains("walrus", body.GetProperty("fieldWords").GetProperty("Content").EnumerateArray().Select(word => word.GetString()));
        }
        finally
        {
            await host.StopAsync();
            host.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
