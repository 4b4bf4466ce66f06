// Stand-in for the server's activation service: answers the phone's activation requests (ta: TActivate, also
// the silent migration's; ca: CompressedActivate) with the keys the phone stores, computed from what the
// request carries (IMEI, IMSI, PIN hash, number, random key), or with the error code that activation-error.txt
// of the server's folder asks for (one hex digit, e.g. 4, or a for 10). Keys handed out go to keys.txt.
// A state query (sq) is answered with what the web site holds for the phone (push-sq.txt, e.g.
// "sq -n +447700900001 -e me@example.com"), else with an empty state.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

static partial class Server
{
    static Server()
    {
        Handlers["ta"] = text => Activate(text, false);
        Handlers["ca"] = text => Activate(text, true);
        Handlers["sq"] = text => Pushed("sq") ?? "sq";
    }

    /// <summary>"a1" + KEYID, sequence numbers, keys, user name and licence at the offsets the flows read, or "a0" + error</summary>
    static string Activate(string text, bool compressed)
    {
        string error = Path.Combine(Folder, "activation-error.txt");
        if (File.Exists(error) && File.ReadAllText(error).Trim() != "")
            return "a0" + File.ReadAllText(error).Trim().Substring(0, 1);

        string imei = Arg(text, "im");
        string pin = Arg(text, "p");
        string keyId = Base36(Convert.ToInt32(Sha1(imei + Arg(text, "is")).Substring(0, 6), 16), 4);
        string encKey = compressed ? Arg(text, "rk") : Sha1(imei + pin + DateTime.Now.Ticks).Substring(0, 32);
        string unlock = pin.Length == 40 ? pin : Sha1(pin);
        string number = Arg(text, "n");
        string user = (number != "" ? number : imei).PadRight(15).Substring(0, 15);
        File.AppendAllText(Path.Combine(Folder, "keys.txt"), keyId + " " + encKey + "\n");

        // a new phone gets the trial: licence 1, 14 days
        string head = "a10" + keyId + "000" + "000";
        if (compressed)
            return head + unlock + user + "1" + "1";
        return head + encKey + unlock + user + "1" + Base36(14, 3);
    }

    /// <summary>The value of "-key value" in a command's text, "" when it is not there</summary>
    static string Arg(string text, string key)
    {
        string[] words = text.Split(' ');
        for (int i = 0; i < words.Length - 1; i++)
            if (words[i] == "-" + key)
                return words[i + 1].StartsWith("-") ? "" : words[i + 1];
        return "";
    }

    static string Sha1(string text)
    {
        byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
        return BitConverter.ToString(hash).Replace("-", "").ToLower();
    }

    static string Base36(int value, int digits)
    {
        string s = "";
        for (int i = 0; i < digits; i++, value /= 36)
            s = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[value % 36] + s;
        return s;
    }
}
