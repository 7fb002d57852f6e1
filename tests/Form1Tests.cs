using System;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using testExtendCore;
using Xunit;

public class Form1Tests
{
    // Polls until the condition holds or five seconds pass
    public static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
        {
            Thread.Sleep(50);
        }
        return condition();
    }

    static ExtendedQuery ReadQuery(TcpClient client)
    {
        client.ReceiveTimeout = 5000;
        return new BinaryFormatter().Deserialize(client.GetStream()) as ExtendedQuery;
    }

    [Fact]
    public void StartAndCreatePeerThrice()
    {
        Form1 form = new Form1();
        form.Show();
        new TcpClient("localhost", 9002).Close();
        Button button = form.Controls.OfType<Button>().Single(c => c.Text == "Create Peer");
        button.PerformClick();
        button.PerformClick();
        // The third peer's control port 10002 must not be one of the fixed peers'
        button.PerformClick();

        string[] lines = form.Controls.OfType<TextBox>().Single().Lines.Where(l => l != "").ToArray();
        Assert.Equal(3, lines.Length);
        Assert.All(lines, l => Assert.StartsWith("New ExtendedPeer created with guid=", l));
        Assert.Equal(3, lines.Distinct().Count());
        // A new connection gets each peer's ExtendedQuery; 10000, a super node, floods on 10001's,
        // which the third peer's joining may already have sent
        TcpClient a = new TcpClient("localhost", 10000);
        string first = ReadQuery(a).guid;
        TcpClient b = new TcpClient("localhost", 10001);
        string[] fromA = { first, ReadQuery(a).guid };
        Assert.Contains(lines[0].Substring(35), fromA);
        Assert.Contains(lines[1].Substring(35), fromA);
    }
}
