// The start: plays the engine's part. It builds the scene in code, starts a round as the play button does,
// runs frames and prints what the round shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Runs one round outside the editor. Scene.Build creates the objects, and 0.1 s of frames lets
// each behaviour start. Board.instance.Reset_InitBoard then starts the round, and 1.6 s more lets
// its timed steps run before anything is printed. Every value is read through the static instance
// fields and Score.m_Score. The ready text is read three times, 1 s and then 0.5 s apart, which
// are the two waits in TextEffect.PlayTextReadyGoEffect.
var canvas = Scene.Build();
Engine.Run(0.1f);
Board.instance.Reset_InitBoard();
Engine.Run(1.6f);
Console.WriteLine($"Canvas {canvas.sizeDelta.x} x {canvas.sizeDelta.y}, tile size {Board.m_TileSize}");
Console.WriteLine("Background tiles at (x, y), * half alpha:");
// m_BoardBG is indexed [row, col], the reverse of the [x, y] order the tests use for
// m_BoardCurrent, so each printed line is one board row.
for (int row = 0; row < Board.m_MAX_TILE; row++)
    Console.WriteLine(string.Join(" ", Enumerable.Range(0, Board.m_MAX_TILE).Select(col => Cell(Board.instance.m_BoardBG[row, col]))));
foreach (var piece in BottomPiece.instance.m_ListPiece)
    Console.WriteLine("Piece dealt: " + string.Join(" ", piece.m_ListPoint.Select(p => $"({p.x},{p.y})")));
Console.WriteLine($"Score {Score.m_Score.Get()}, score text \"{UI.instance.m_TextScoreInGame.text}\"");
Console.WriteLine("Sounds played: " + string.Join(", ", SoundEngine.instance._AUdioSourceSFX2.played.Select(clip => clip.name)));
Console.Write($"Text: \"{TextEffect.instance.m_TextReadyGo.text}\"");
Engine.Run(1f);
Console.Write($", then \"{TextEffect.instance.m_TextReadyGo.text}\"");
Engine.Run(0.5f);
Console.WriteLine($", then \"{TextEffect.instance.m_TextReadyGo.text}\"");

// Each coordinate is padded to four characters with at most one decimal, and a star marks alpha
// below 1; for example, a tile at (2, 0.5) with alpha 0.5 prints "(   2, 0.5)*".
static string Cell(Tile tile) => $"({tile.transform.position.x,4:0.#},{tile.transform.position.y,4:0.#}){(tile.m_Image.color.a < 1 ? "*" : " ")}";

/// <summary>
/// The scene that the editor would hold, built in code: the start and the tests both use it.
/// </summary>
public static class Scene
{
    public static RectTransform Build()
    {
        Engine.Reset();
        // Cleared because the level-load test expects a Board that finds an instance already set
        // to leave it alone; without this, a rebuilt scene's Board would not become
        // Board.instance.
        Board.instance = null;
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>().virtualHeight = 1920;
        var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        canvas.gameObject.AddComponent<CanvasRefiner>().isFullScreen = true;
        var template = new GameObject("Tile");
        template.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        var tile = template.AddComponent<Tile>();
        tile.m_Image = template.AddComponent<Image>();
        tile.m_Image.sprite = tile.m_Original = new Sprite { name = "tile" };
        tile.m_Text = template.AddComponent<Text>();
        template.SetActive(false);
        // The template is assigned after AddComponent returns, which is after Board's Awake has
        // already run, so only Start or later code can see it.
        new GameObject("Board").AddComponent<Board>().m_TemPlatedBG = tile;
        new GameObject("Gameplay").AddComponent<Gameplay>();
        var ui = new GameObject("UI").AddComponent<UI>();
        ui.m_TextScoreInGame = ui.gameObject.AddComponent<Text>();
        var sound = new GameObject("SoundEngine").AddComponent<SoundEngine>();
        sound._AUdioSourceSFX2 = sound.gameObject.AddComponent<AudioSource>();
        sound._soundStar1 = new AudioClip { name = "star1" };
        sound._soundFix = new AudioClip { name = "fix" };
        sound._soundPutIBoard = new AudioClip { name = "putInBoard" };
        new GameObject("BottomPiece").AddComponent<BottomPiece>();
        var effect = new GameObject("TextEffect").AddComponent<TextEffect>();
        effect.m_TextReadyGo = new GameObject("ReadyGo").AddComponent<Text>();
        effect.m_TextScore = new GameObject("ScoreText").AddComponent<Text>();
        effect.m_TextSpecial = new GameObject("SpecialText").AddComponent<Text>();
        return canvas;
    }
}
