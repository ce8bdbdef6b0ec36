// Stand-in for the game's web services on HTTP: the alert API answers
// GET .../alerts/show/LANGUAGE/TIMESTAMP/PLATFORM/VERSION with the newest message of the messages file
// that is newer than the timestamp, for that language and platform, as {title, message, url,
// urlButtonName, timestamp}, {} when there is none; the sign-in service answers
// GET .../accounts/recover/EMAIL as if it sent the account's recovery e-mail, {sent} or {error}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public class AlertApi
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string messagesFile;

    private AlertApi(int port, string messagesFile)
    {
        this.messagesFile = messagesFile;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>
    /// The messages file is a JSON array of {language, platform, timestamp, title, message, url,
    /// urlButtonName}; it is read again for every request.
    /// </summary>
    public static AlertApi Start(int port, string messagesFile)
    {
        var api = new AlertApi(port, messagesFile);
        api.listener.Start();
        Task.Run(api.Serve);
        return api;
    }

    public void Stop()
    {
        listener.Close();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private string Answer(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        int recover = Array.IndexOf(parts, "recover");
        if (recover > 0 && parts[recover - 1] == "accounts" && parts.Length > recover + 1)
        {
            string email = Uri.UnescapeDataString(parts[recover + 1]);
            bool known = email.Contains("@") && email.IndexOf('.', email.IndexOf('@')) > 0;
            return known ? "{\"sent\":true}" : "{\"error\":\"There is no account with this e-mail address.\"}";
        }
        if (messagesFile == null)
        {
            return "{}";
        }
        int show = Array.IndexOf(parts, "show");
        if (show < 1 || parts[show - 1] != "alerts" || parts.Length < show + 4 || !long.TryParse(parts[show + 2], out long since))
            return "{}";
        string language = parts[show + 1];
        string platform = parts[show + 3];

        JsonNode newest = JsonNode.Parse(File.ReadAllText(messagesFile)).AsArray()
            .Where(m => (string)m["language"] == language && (string)m["platform"] == platform && (long)m["timestamp"] > since)
            .OrderByDescending(m => (long)m["timestamp"])
            .FirstOrDefault();
        if (newest == null)
            return "{}";
        var answer = new JsonObject
        {
            ["title"] = (string)newest["title"] ?? "",
            ["message"] = (string)newest["message"] ?? "",
            ["url"] = (string)newest["url"] ?? "",
            ["urlButtonName"] = (string)newest["urlButtonName"] ?? "",
            ["timestamp"] = ((long)newest["timestamp"]).ToString()
        };
        return answer.ToJsonString();
    }
}
