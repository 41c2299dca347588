/*
 * Builds a size.x by size.y grid of chunks, runs a set number of generations of a cellular
 * automaton over it, then groups connected dead cells into caves. Generator sets size before
 * starting Generate as a coroutine and counts one loading step per generation; the yields spread
 * the work over frames so the loading text can update. Every border cell is forced alive, which
 * bounds the row scans in FloodFill.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
  public class WorldCreator : MonoBehaviour {
   public static bool created = false;
   /// <summary>
   /// Both properties draw random cells until one with the wanted state turns up.
   /// </summary>
   public Chunk randomAliveChunk { get { 
       Chunk chunk = map[UnityEngine.Random.Range(0, size.x), UnityEngine.Random.Range(0, size.y)];
       while(!chunk.alive) {
           chunk = map[UnityEngine.Random.Range(0, size.x), UnityEngine.Random.Range(0, size.y)];
       }
       return chunk; } }
   public Chunk randomDeadChunk { get { 
       Chunk chunk = map[UnityEngine.Random.Range(0, size.x), UnityEngine.Random.Range(0, size.y)];
       while(chunk.alive) {
           chunk = map[UnityEngine.Random.Range(0, size.x), UnityEngine.Random.Range(0, size.y)];
       }
       return chunk; } }

   public IntVector2 size;
   public Chunk chunkPrefab;
   public int generations = 4;
   /// <summary>
   /// An alive cell with 3 to 8 alive neighbors survives; a dead cell with 6 to 8 becomes alive, so
   /// a dead cell with 5 stays dead.
   /// </summary>
   public List<int> born = new List<int> { 6, 7, 8 };
   public List<int> survive = new List<int> { 3, 4, 5, 6, 7, 8 };
   Chunk[,] map;

   List<List<Chunk>> caves;

   public IEnumerator Generate() {
       map = new Chunk[size.x, size.y];
       for (int x = 0; x < size.x; x++) {
           for (int y = 0; y < size.y; y++) {
               map[x, y] = Instantiate(chunkPrefab);
               map[x, y].transform.parent = transform;
               map[x, y].transform.localPosition = new Vector3(x, 0, y);
               map[x, y].gameObject.name = map[x, y].transform.position.ToString();
           }
       }
       // Cells change in place during a sweep, so cells visited later in the same generation count
       // their neighbors' new states.
       for (int i = 0; i < generations; i++) {
           yield return null;
           Generator.generator.currentProgress+=1;
           Generator.generator.loadingText.text = "Loading... " + Mathf.Floor(((float)Generator.generator.currentProgress/Generator.generator.totalProgress)*100) + "%";
           for (int x = 0; x < size.x; x++) {
               for (int y = 0; y < size.y; y++) {
                   Evaluate(map[x, y]);
               }
           }
       }
       caves = new List<List<Chunk>>();
       for (int x = 0; x < size.x; x++) {
           // Yields once per column so the scan spreads across frames.
           yield return null;
           for (int y = 0; y < size.y; y++) {
               FloodFill(map[x, y]);
           }
       }
       // A later fill can take cells from an earlier cave through RemoveFromCave, which can leave
       // lists empty.
       List<List<Chunk>> removal = new List<List<Chunk>>();
       for (int i = 0; i < caves.Count; i++) {
           if (caves[i].Count <= 0)
               removal.Add(caves[i]);
       }
       foreach(List<Chunk> rem in removal) {
           yield return null;
           caves.Remove(rem);
       }
       created = true;
   }


   void Evaluate(Chunk chunk) {
       // GetChunk clamps indexes, so at an edge the out-of-range neighbors are border cells: at x
       // 0, the three x minus 1 lookups read column 0, the cell itself included.
       int live = 0;
       if (GetChunk(chunk.position.x + 1, chunk.position.y).alive)
           live += 1;
       if (GetChunk(chunk.position.x - 1, chunk.position.y).alive)
           live += 1;
       if (GetChunk(chunk.position.x, chunk.position.y + 1).alive)
           live += 1;
       if (GetChunk(chunk.position.x, chunk.position.y - 1).alive)
           live += 1;
       if (GetChunk(chunk.position.x + 1, chunk.position.y + 1).alive)
           live += 1;
       if (GetChunk(chunk.position.x + 1, chunk.position.y - 1).alive)
           live += 1;
       if (GetChunk(chunk.position.x - 1, chunk.position.y + 1).alive)
           live += 1;
       if (GetChunk(chunk.position.x - 1, chunk.position.y - 1).alive)
           live += 1;
       if (chunk.alive) {
           if (!survive.Contains(live)) {
               chunk.Kill();
           }
       }
       else {
           if (born.Contains(live)) {
               chunk.Revive();
           }
       }
       // Border cells are revived after the rules, so the edge stays alive whatever its neighbor
       // count.
       if (chunk.position.x == 0 || chunk.position.x == size.x - 1 || chunk.position.y == 0 || chunk.position.y == size.y - 1) {
           chunk.Revive();
       }
   }

   public Chunk GetChunk(int x, int y) {
       int correctedX = x;
       int correctedY = y;
       // With size.x 30, x of -1 becomes 0 and x of 31 becomes 29.
       if (x < 0)
           correctedX = 0;
       if (x > size.x - 1)
           correctedX = size.x - 1;

       if (y < 0)
           correctedY = 0;
       if (y > size.y - 1)
           correctedY = size.y - 1;
       return map[correctedX, correctedY];
   }

   public Chunk GetChunk(IntVector2 pos) {
       return GetChunk(pos.x, pos.y);
   }

   void FloodFill(Chunk chunk) {
       // Scanline fill: each queued cell expands left and right to the nearest alive cells, and
       // every dead unprocessed cell in that span joins the cave and queues the cells above and
       // below it.
       if (!chunk.hasCave && !chunk.alive) {
           List<Chunk> cave = new List<Chunk>();
           List<Chunk> queued = new List<Chunk>();
           queued.Add(chunk);
           while (queued.Count > 0) {
               Chunk adding = queued[0];
               queued.RemoveAt(0);
               Chunk right = adding;
               Chunk left = adding;
               while (!right.alive) {
                   right = GetChunk(right.position.x+1, right.position.y);
               }
               while (!left.alive) {
                   left = GetChunk(left.position.x-1, left.position.y);
               }
               // left is alive itself, so the span effectively starts one cell to its right; a
               // queued alive cell makes an empty span and adds nothing.
               for (int x = left.position.x; x < right.position.x; x++) {
                   Chunk cell = GetChunk(x, adding.position.y);
                   if (!cell.alive && !cell.processed) {
                       cave.Add(cell);
                       RemoveFromCave(cell);
                       cell.hasCave = true;
                       cell.processed = true;
                       if (!GetChunk(cell.position.x, cell.position.y + 1).processed) {
                           // Removing before adding keeps each cell queued once, moved to the
                           // back.
                           queued.Remove(GetChunk(cell.position.x, cell.position.y + 1));
                           queued.Add(GetChunk(cell.position.x, cell.position.y + 1));
                       }
                       if (!GetChunk(cell.position.x, cell.position.y - 1).processed) {
                           queued.Remove(GetChunk(cell.position.x, cell.position.y - 1));
                           queued.Add(GetChunk(cell.position.x, cell.position.y - 1));
                       }
                   }
               }
           }
           // processed marks membership only during one fill, so later fills can reach these cells
           // again and take them over; hasCave stays set.
           foreach (Chunk c in cave) {
               c.processed = false;
           }
           caves.Add(cave);
       }
   }

   void RemoveFromCave(Chunk chunk) {
       foreach (List<Chunk> cave in caves) {
           if (cave.Contains(chunk)) {
               cave.Remove(chunk);
           }
       }
   }
}
