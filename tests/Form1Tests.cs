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
    public void StartAndCreatePeerTwice()
    {
        Form1 form = new Form1();
        form.Show();
        new TcpClient("localhost", 9002).Close();
        Button button = form.Controls.OfType<Button>().Single(c => c.Text == "Create Peer");
        button.PerformClick();
        button.PerformClick();

        string[] lines = form.Controls.OfType<TextBox>().Single().Lines.Where(l => l != "").ToArray();
        Assert.Equal(2, lines.Length);
        Assert.All(lines, l => Assert.StartsWith("New ExtendedPeer created with guid=", l));
        Assert.NotEqual(lines[0], lines[1]);
        // A new connection gets each peer's ExtendedQuery; 10000, a super node, floods on 10001's
        TcpClient a = new TcpClient("localhost", 10000);
        Assert.Equal(lines[0].Substring(35), ReadQuery(a).guid);
        TcpClient b = new TcpClient("localhost", 10001);
        Assert.Equal(lines[1].Substring(35), ReadQuery(b).guid);
        Assert.Equal(lines[1].Substring(35), ReadQuery(a).guid);
    }
}
