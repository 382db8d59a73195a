/*
 * Edits a tile level as a grid held in two parallel arrays indexed [x, y]: a SpriteRenderer per
 * cell and the level character for that cell. charToSprite maps characters to sprites in both
 * directions. Tiles are child objects of a scene object found by the name "Tile Parent". Levels
 * are text files under Resources/Play/Levels/<levelPath>/<levelName>.txt, with a first line
 * "energy score highscore" followed by rows stored top row first. LoadLevel rebuilds the grid
 * through InstantiateNewLevel and PlaceTile, SaveLevel writes it back in the same layout, and
 * AdjustSizeTo resizes it while keeping the overlapping cells.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.IO;
using System.Linq;

public class LevelBuilder : MonoBehaviour
{
    /// <summary>
    /// Serializable integer grid coordinate; the parameterless constructor allows Unity
    /// serialization.
    /// </summary>
    [Serializable] public class Point
    {
        public int x, y;

        public Point() { }

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// One entry of the character-to-sprite table; both lookups return the first matching entry.
    /// </summary>
    [Serializable] public class CharToSprite
    {
        public char c;
        public Sprite sprite;

        public CharToSprite() { }

        public CharToSprite(char c, Sprite sprite)
        {
            this.c = c;
            this.sprite = sprite;
        }
    }

    public enum PlaceingMode { Objects, Blocks }

    public PlaceingMode placeingMode;
    public int placeingIndex = 0;
    public char[] availableObjects = { 'P', 'C', 'W', 'Z', 'R' };
    public char[] availableBlocks = { '.', '=', 'X', 'B', 'O', '+', 'G', 'g', '◄', 'T' };

    public string levelName = string.Empty;
    public string levelPath = string.Empty;

    /// <summary>
    /// Both arrays always have the same dimensions and are replaced together by SetNewLevelValues
    /// and AdjustSizeTo.
    /// </summary>
    public SpriteRenderer[,] placedSprites;
    public char[,] placedCharacters;
    public CharToSprite[] charToSprite;

    public char selectedChar = 'X';
    public char defaultChar = 'X';

    public int levelEnergy, levelScore, levelHighScore;
    public int sizeX, sizeY;

    /// <summary>
    /// Returns a new Point on every read; SaveLevel loops over this, so sizeX and sizeY must match
    /// the arrays' dimensions.
    /// </summary>
    public Point size
    {
        get
        {
            return new Point(sizeX, sizeY);
        }
    }

    /// <summary>
    /// Rebuilds both arrays from tiles already in the scene; if there is no "Tile Parent" or no
    /// renderers, the existing arrays are left untouched.
    /// </summary>
    public void OnEnable()
    {
        GameObject tileParent = GameObject.Find("Tile Parent");

        if (tileParent == null)
        {
            return;
        }

        SpriteRenderer[] spriteRenderers = tileParent.transform.GetComponentsInChildren<SpriteRenderer>();

        if (spriteRenderers == null || spriteRenderers.Length == 0)
        {
            return;
        }

        // The arrays are sized from the serialized sizeX and sizeY, not from the tiles found.
        placedSprites = new SpriteRenderer[sizeX, sizeY];
        placedCharacters = new char[sizeX, sizeY];

        foreach (SpriteRenderer spr in spriteRenderers)
        {
            // Tiles sit at cell + 0.5, so truncating recovers the index; a tile at (3.5, 2.5) maps
            // to cell (3, 2). A sprite missing from the table is stored as defaultChar.
            Point p = new Point((int)spr.transform.position.x, (int)spr.transform.position.y);
            placedSprites[p.x, p.y] = spr;
            placedCharacters[p.x, p.y] = GetCharBasedOnSprite(spr.sprite);
        }
    }

    public void OnDisable()
    {

    }

    /// <summary>
    /// Writes nothing unless a level name is set and both arrays are non-empty.
    /// </summary>
    public void SaveLevel()
    {
        if (levelName == string.Empty || placedSprites == null || placedCharacters == null || 
            placedSprites.GetLength(0) == 0 || placedSprites.GetLength(1) == 0 || 
            placedCharacters.GetLength(0) == 0 || placedCharacters.GetLength(1) == 0)
        {
            return;
        }

        string path = Application.dataPath + "/Resources/Play/Levels/" + levelPath + "/" + levelName + ".txt";
        if (path == string.Empty)
        {
            return;
        }
        SetLevelPath(path);

        // Energy 10, score 100 and high score 250 become "10 100 250".
        string levelInfo = this.levelEnergy.ToString() + " " + this.levelScore.ToString() + " " + this.levelHighScore.ToString();

        string[] lines = new string[size.y];

        for (int y = 0; y < size.y; y++)
        {
            for (int x = 0; x < size.x; x++)
            {
                // File row y holds grid row size.y - 1 - y, so the top of the grid is written
                // first; with a height of 3, file row 0 comes from grid y 2.
                Point p = new Point(x, size.y - 1 - y);
                lines[y] += placedCharacters[p.x, p.y].ToString();
            }
        }

        //writing
        StreamWriter writer = new StreamWriter(path, false);
        writer.WriteLine(levelInfo);
        for (int i = 0; i < lines.Length; i++)
        {
            // The last row has no newline because LoadLevel takes the line count minus one as the
            // height, and a trailing newline would add an empty row.
            if (i == lines.Length - 1)
            {
                writer.Write(lines[i]);
            }
            else
            {
                writer.WriteLine(lines[i]);
            }
        }
        writer.Close();
    }

    /// <summary>
    /// Reads the file, replaces both arrays with a new grid and sets name, path and the three level
    /// values; int.Parse throws if the first line does not hold three integers.
    /// </summary>
    public void LoadLevel()
    {
        string path = Application.dataPath + "/Resources/Play/Levels/" + levelPath + "/" + levelName + ".txt";
        if (path == string.Empty)
        {
            return;
        }

        // The path is rebuilt from its "Resources" segment onward under Application.dataPath.
        StreamReader reader = new StreamReader(Application.dataPath + "/" + path.Substring(path.IndexOf("Resources")));
        if (reader == null)
        {
            return;
        }

        SetLevelPath(path);

        string content = reader.ReadToEnd();
        reader.Close();
        // Removing carriage returns lets files with CRLF line endings split the same way as LF
        // files.
        string[] lines = content.Replace("\r", string.Empty).Split('\n');

        // The name is the last path segment before its first dot.
        levelName = path.Split('/').Last().Split('.').First();

        string[] levelObjectInfo = lines[0].Split(' ');
        this.levelEnergy = int.Parse(levelObjectInfo[0]);
        this.levelScore = int.Parse(levelObjectInfo[1]);
        this.levelHighScore = int.Parse(levelObjectInfo[2]);

        Point levelSize = new Point(lines[1].Length, lines.Length - 1);

        InstantiateNewLevel(levelSize);

        for (int x = 0; x < levelSize.x; x++)
        {
            //start at one to ignore the level information line
            for (int y = 1; y <= levelSize.y; y++)
            {
                // Mirrors SaveLevel: with a height of 3, file row 1 goes to grid y 2 and file row
                // 3 to grid y 0.
                Point p = new Point(x, levelSize.y - y);
                PlaceTile(p, lines[y][x]);
            }

        }
    }

    /// <summary>
    /// Takes the folder directly under "Levels"; for ".../Levels/A/b.txt" levelPath becomes "A",
    /// and any other layout leaves levelPath unchanged.
    /// </summary>
    void SetLevelPath(string fullpath)
    {
        string[] directories = fullpath.Split('/');

        if (directories[directories.Length - 3] != "Levels")
        {
            return;
        }

        this.levelPath = directories[directories.Length - 2];
    }

    /// <summary>
    /// Fresh arrays start with null renderers and '\0' characters until they are filled.
    /// </summary>
    void SetNewLevelValues(Point size)
    {
        this.sizeX = size.x;
        this.sizeY = size.y;
        placedSprites = new SpriteRenderer[size.x, size.y];
        placedCharacters = new char[size.x, size.y];
    }

    /// <summary>
    /// Replaces the whole tile hierarchy with width × height empty renderers; placedCharacters
    /// stays '\0' until PlaceTile or FillPlacedCharacters runs.
    /// </summary>
    public void InstantiateNewLevel(Point size)
    {
        SetNewLevelValues(size);

        GameObject existingTileParent = GameObject.Find("Tile Parent");

        if (existingTileParent != null)
        {
            // Immediate destruction means a later GameObject.Find("Tile Parent") cannot still
            // return the old object during this frame.
            DestroyImmediate(existingTileParent);
        }

        GameObject newTileParent = new GameObject("Tile Parent");

        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                // Cells are created column by column, each under the new parent.
                placedSprites[x, y] = InstantiateTile(new Vector2(x, y), newTileParent.transform).AddComponent<SpriteRenderer>();
            }
        }
    }

    //use because apparently instantiation shift the object by 0,5
    GameObject InstantiateTile(Vector2 position, Transform parent = null)
    {
        // Centres the tile on its cell by adding half a unit, e.g. (2, 1) becomes (2.5, 1.5);
        // without a parent it looks up "Tile Parent" by name.
        return new GameObject("Tile")
        {
            transform =
                {
                    parent = parent != null ? parent : GameObject.Find ("Tile Parent").transform,
                    position = position + Vector2.one / 2
                }
        };
    }

    /// <summary>
    /// Destroys every cell's GameObject; the arrays themselves are not cleared.
    /// </summary>
    public void DeleteLevel()
    {
        for (int x = 0; x < placedSprites.GetLength(0); x++)
        {
            for (int y = 0; y < placedSprites.GetLength(1); y++)
            {
                DestroyImmediate(placedSprites[x, y].gameObject);
            }
        }
    }

    /// <summary>
    /// Keeps both arrays in step; a character with no table entry is stored but gets a null sprite.
    /// </summary>
    public void PlaceTile(Point point, char c)
    {
        placedCharacters[point.x, point.y] = c;
        placedSprites[point.x, point.y].sprite = GetSpriteBasedOnChar(c);
    }

    /// <summary>
    /// Changes only the sprites; the null default clears every cell.
    /// </summary>
    public void FillPlacedSprites(Sprite sprite = null)
    {
        for (int x = 0; x < placedSprites.GetLength(0); x++)
        {
            for (int y = 0; y < placedSprites.GetLength(1); y++)
            {
                placedSprites[x, y].sprite = sprite;
            }
        }
    }

    /// <summary>
    /// Changes only the characters; the sprites are not touched.
    /// </summary>
    public void FillPlacedCharacters()
    {
        for (int x = 0; x < placedCharacters.GetLength(0); x++)
        {
            for (int y = 0; y < placedCharacters.GetLength(1); y++)
            {
                placedCharacters[x, y] = defaultChar;
            }
        }
    }

    /// <summary>
    /// Cells in the overlap keep their renderer and character, cells only in the new size get
    /// defaultChar tiles, and cells only in the old size are destroyed. For 4×3 to 2×5: min (2,3),
    /// max (4,5), add (0,2), remove (2,0); x&lt;2,y&lt;3 is copied, x&lt;2,y 3..4 is created, x
    /// 2..3,y&lt;3 is destroyed.
    /// </summary>
    public void AdjustSizeTo(Point size)
    {
        Point originalSize = new Point(placedCharacters.GetLength(0), placedCharacters.GetLength(1));

        if (originalSize.x == size.x && originalSize.y == size.y)
        {
            return;
        }

        Point min = new Point(Math.Min(originalSize.x, size.x), Math.Min(originalSize.y, size.y));
        Point max = new Point(Math.Max(originalSize.x, size.x), Math.Max(originalSize.y, size.y));

        // add and remove are how far the new size grows past, or falls short of, the old one on
        // each axis; each is at least 0.
        Point add = new Point(Mathf.Clamp(size.x - originalSize.x, 0, max.x), Mathf.Clamp(size.y - originalSize.y, 0, max.y));
        Point remove = new Point(Mathf.Clamp(originalSize.x - size.x, 0, max.x), Mathf.Clamp(originalSize.y - size.y, 0, max.y));

        SpriteRenderer[,] newSprites = new SpriteRenderer[size.x, size.y];
        char[,] newChars = new char[size.x, size.y];

        for (int x = 0; x < max.x; x++)
        {
            for (int y = 0; y < max.y; y++)
            {
                if (x < min.x && y < min.y)
                {
                    newSprites[x, y] = placedSprites[x, y];
                    newChars[x, y] = placedCharacters[x, y];
                }
                else if (x < min.x + add.x && y < min.y + add.y)
                {
                    newSprites[x, y] = InstantiateTile(new Vector2(x, y)).AddComponent<SpriteRenderer>();
                    newSprites[x, y].sprite = GetSpriteBasedOnChar(defaultChar);
                    newChars[x, y] = defaultChar;
                }
                else if (x < min.x + remove.x && y < min.y + remove.y)
                {
                    DestroyImmediate(placedSprites[x, y].gameObject);
                }
                else
                {
                    //its not in the range of new sprites or deleted sprites, so skip it
                }
            }
        }

        placedSprites = newSprites;
        placedCharacters = newChars;
    }

    /// <summary>
    /// Linear search; a sprite missing from the table maps to defaultChar.
    /// </summary>
    public char GetCharBasedOnSprite(Sprite sprite)
    {
        foreach (CharToSprite cts in charToSprite)
        {
            if (cts.sprite == sprite)
            {
                return cts.c;
            }
        }
        return defaultChar;
    }

    /// <summary>
    /// Linear search; returns null when no entry has this character.
    /// </summary>
    public Sprite GetSpriteBasedOnChar(char c)
    {
        foreach (CharToSprite cts in charToSprite)
        {
            if (cts.c == c)
            {
                return cts.sprite;
            }
        }
        return null;
    }
}
