using System.Collections.Generic;
using System.IO;
using testExtendCore;
using Xunit;

public class FileLookupTests
{
    List<ExtendedResponse> responses = new List<ExtendedResponse>();

    // An asker joined to a peer whose data folder holds present.txt, with beside.txt next to the folder
    ExtendedCorePeer Pair(int port)
    {
        Directory.CreateDirectory("C:\\data\\");
        File.WriteAllText(Path.Combine("C:\\data\\", "present.txt"), "x");
        File.WriteAllText(Path.Combine("C:\\data\\", "..", "beside.txt"), "x");
        ExtendedCorePeer asker = new ExtendedCorePeer(port, port + 1);
        ExtendedCorePeer holder = new ExtendedCorePeer(port + 2, port + 3);
        asker.StartListeners();
        holder.StartListeners();
        asker.manager.CreateNewControlConnection("localhost", port + 2);
        asker.ResponseEvent += r => { lock (responses) responses.Add(r); };
        return asker;
    }

    [Fact]
    public void FilePresentRaisesResponseEvent()
    {
        Pair(9200).CreateAndSendQuery("present.txt");
        Assert.True(Form1Tests.WaitFor(() => responses.Count == 1));
        Assert.True(responses[0].FilenamePresent);
    }

    [Fact]
    public void MissingEmptyOrOutsideNamesRaiseNone()
    {
        ExtendedCorePeer asker = Pair(9210);
        asker.CreateAndSendQuery("missing.txt");
        asker.CreateAndSendQuery("");
        asker.CreateAndSendQuery("../beside.txt");
        // Answers come back in order on one connection, so this last one arrives after any other
        asker.CreateAndSendQuery("present.txt");
        Assert.True(Form1Tests.WaitFor(() => responses.Count == 1));
        Assert.Single(responses);
    }
}
