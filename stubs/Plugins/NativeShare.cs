// Stand-in of the NativeShare plugin (the device's share sheet): Share() records what was shared and logs it.
using UnityEngine;

public class NativeShare
{
    private string subject = "";
    private string title = "";
    private string text = "";

    // The last thing shared (subject, title, text), for tests and the host.
    public static (string Subject, string Title, string Text)? LastShared { get; private set; }

    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetTitle(string title) { this.title = title; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }

    public void Share()
    {
        LastShared = (subject, title, text);
        Debug.Log($"NativeShare: subject '{subject}', title '{title}', text '{text}'");
    }
}
