using System.Text;
using Xunit;

namespace NordeTia.Tests
{
	// ZoCompressTool through its codec (SharpZipLib's GZip).
	[Collection(ToolsTests.Serial)]
	public class CompressTests
	{
		[Fact]
		public void CompressThenDeCompressGivesTheBytesBack()
		{
			byte[] data = Encoding.UTF8.GetBytes("{\"command\":1,\"data\":\"数据数据数据数据数据数据\"}");
			byte[] packed = ZoCompressTool.Compress(data);
			Assert.NotEqual(data, packed);
			Assert.Equal(data, ZoCompressTool.DeCompress(packed));
		}

		[Fact]
		public void DeCompressOfGarbageGivesNull()
		{
			ZoLogTool.Init(); // DeCompress logs its failure through ZoLogTool, which the game starts first
			Assert.Null(ZoCompressTool.DeCompress(Encoding.UTF8.GetBytes("not a compressed body")));
		}
	}
}
