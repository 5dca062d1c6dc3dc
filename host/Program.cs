// The host, in Unity's place: loads the game's scene stand-in, runs frames and takes typed commands
// from standard input until quit or the end of input.
using System;
using System.Globalization;

GameScene.Load();
Console.WriteLine("commands: click PATH, touch X Y, wait SECONDS, show, quit");
string line;
while ((line = Console.ReadLine()) != null) {
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (word.Length == 0) continue;
    string error = null;
    float x = 0, y = 0;
    if (word[0] == "quit") break;
    else if (word[0] == "show" && word.Length == 1) Console.Write(GameScene.Show());
    else if (word[0] == "click" && word.Length == 2) error = GameScene.Click(word[1]);
    else if (word[0] == "touch" && word.Length == 3 && Number(word[1], out x) && Number(word[2], out y)) error = GameScene.Touch(x, y);
    else if (word[0] == "wait" && word.Length == 2 && Number(word[1], out x)) GameScene.Wait(x);
    else error = "unknown command: " + line.Trim();
    Console.WriteLine(error ?? "ok");
}

static bool Number(string text, out float value) {
    return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
}
