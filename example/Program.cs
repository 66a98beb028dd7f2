// The host's part: a player that is playing, the editor opened on it, and the edited
// annotations handed back to the player.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NCommon;
using Stubs;
using Subtitle;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        StandInPlayer player = new StandInPlayer();
        player.PlayerPlay(0);

        Client client = new Client(player, new Point(100, 100), args.Length > 0 ? args[0] : "en");
        client.m_eSubtitlesReady += delegate (List<IPlayerAnnotation> a_Annotations)
        {
            Print(a_Annotations);
            // The player's update event is what enables the editor again after Apply.
            player.SetSubtitleAnnotations(a_Annotations);
        };
        client.m_eDisposed += delegate { Application.Exit(); };
        Application.Run();
    }

    static void Print(List<IPlayerAnnotation> a_Annotations)
    {
        Console.WriteLine("Subtitles ready: " + a_Annotations.Count + " annotations");
        foreach (IPlayerAnnotation a in a_Annotations)
        {
            Console.WriteLine(a.iType + " start " + a.iStartPos + " period " + a.iPeriod + " file " + a.iFilename);
            for (int i = 0; a.iSubtitles != null && i < a.iSubtitles.Count; i++)
                Console.WriteLine("  " + a.iSubtitles[i].Begin.Time + " --> " + a.iSubtitles[i].End.Time + " " + a.iSubtitles[i].Text);
        }
    }
}
