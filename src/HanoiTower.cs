/*
 * Models a three-tower Tower of Hanoi board and produces move lists that solve it. GameState holds
 * each tower as an int array of length level, filled with disc numbers from slot 0 upward and -1
 * in unused slots; the tower methods read and write that layout through GetStack and GetSize.
 * Serialize writes only filled slots as XML and Deserialize pads them back. Solve runs the
 * recursive Algo on two clones, one per target tower, and Algo mutates each clone as it records
 * moves.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;

public static class HanoiTower
{

    /// <summary>
    /// Where Find located a disc: its tower and its slot in that tower's array, slot 0 being the
    /// bottom.
    /// </summary>
    public class Location
    {
        public int disc;

        // 0, 1, 2
        public int index;

        // A, B, C
        public Tower tower;

        public Location(int disc, Tower tower, int index)
        {
            this.disc = disc;
            this.tower = tower;
            this.index = index;
        }

        public override string ToString()
        {
            return "[" + disc + "] = " + tower + "" + index;
        }
    }

    public enum Tower { A, B, C };

    [XmlRootAttribute("GameState")]
    public class GameState
    {
        public int score;
        public int level;
        public int moves;

        /// <summary>
        /// Tower A's discs from slot 0 upward, with -1 past the top; B and C use the same layout.
        /// </summary>
        [XmlArrayAttribute("Tower0")]
        [XmlArrayItemAttribute("Disc")]
        public int[] A;

        [XmlArrayAttribute("Tower1")]
        [XmlArrayItemAttribute("Disc")]
        public int[] B;

        [XmlArrayAttribute("Tower2")]
        [XmlArrayItemAttribute("Disc")]
        public int[] C;

        [XmlElementAttribute("hoverIndex")]
        public int hoverDisc = -1;

        [XmlElementAttribute("hoverPos")]
        public int hoverTower = -1;

        public GameState()
        {
        }

        /// <summary>
        /// Builds an empty board: each tower gets level slots, all -1, so level is also each
        /// tower's capacity.
        /// </summary>
        public GameState(int level)
        {
            this.A = new int[level];
            this.B = new int[level];
            this.C = new int[level];
            this.level = level;
            for (int i = 0; i < level; i++)
            {
                A[i] = B[i] = C[i] = -1;
            }
        }

        public int[] GetStack(Tower tower)
        {
            switch (tower)
            {
                case Tower.A:
                    return A;
                case Tower.B:
                    return B;
                case Tower.C:
                    return C;
            }
            return null;
        }

        /// <summary>
        /// Counts filled slots from the bottom up to the first -1; e.g. [2, 1, -1] gives 2.
        /// </summary>
        public int GetSize(Tower tower)
        {
            int[] a = GetStack(tower);
            int size = 0;
            for (int i = 0; i < a.Length; i++)
            {
                int d = a[i];
                if (d == -1) break;
                size = i + 1;
            }
            return size;
        }

        public int GetBottom(Tower tower)
        {
            int[] a = GetStack(tower);
            return a[0];
        }

        public int GetTop(Tower tower)
        {
            int size = GetSize(tower);
            if (size == 0) return 0;
            int[] a = GetStack(tower);
            return a[size - 1];
        }

        /// <summary>
        /// Writes disc into the first free slot without comparing disc sizes; on a full tower the
        /// write throws IndexOutOfRangeException.
        /// </summary>
        public void Add(Tower tower, int disc)
        {
            int[] a = GetStack(tower);
            int len = GetSize(tower);
            a[len] = disc;
        }

        /// <summary>
        /// Deletes the disc at index and shifts the discs above it down one slot; e.g. [2, 1, 0]
        /// with index 0 becomes [1, 0, -1].
        /// </summary>
        public void Remove(Tower tower, int index)
        {
            int[] a = GetStack(tower);
            int len = GetSize(tower);
            for (int i=index; i < len; i++)
            {
                // The last slot has nothing above it to copy, so it becomes -1.
                a[i] = (i < level - 1) ? a[i + 1] : -1;
            }
        }

        /// <summary>
        /// Moves the top disc of from onto to; from must hold a disc and to must have a free slot.
        /// </summary>
        public void Move(Tower from, Tower to)
        {
            int lenFrom = GetSize(from);
            int lenTo = GetSize(to);

            int[] aFrom = this.GetStack(from);
            int[] aTo = this.GetStack(to);

            aTo[lenTo] = aFrom[lenFrom - 1];
            aFrom[lenFrom - 1] = -1;
        }

        /// <summary>
        /// Checks A, B, then C at each slot height and returns the first match, or null if disc is
        /// absent.
        /// </summary>
        public Location Find(int disc)
        {
            for (int i = 0; i < level; ++i)
            {
                if (A[i] == disc) return new Location(disc, Tower.A, i);
                if (B[i] == disc) return new Location(disc, Tower.B, i);
                if (C[i] == disc) return new Location(disc, Tower.C, i);
            }
            return null;
        }

        /// <summary>
        /// Arrays are copied so Algo can mutate the clone without touching this state.
        /// </summary>
        public GameState Clone()
        {
            return new GameState(level)
            {
                A = A.Clone() as int[],
                B = B.Clone() as int[],
                C = C.Clone() as int[],
                hoverTower = hoverTower,
                hoverDisc = hoverDisc,
                moves = moves,
                score = score
            };
        }

        public override string ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("A: ");
            int[] x = GetStack(Tower.A);
            for (int i = 0; i < GetSize(Tower.A); i++)
            {
                if (i > 0) buff.Append(", ");
                buff.Append(x[i]);
            }
            buff.Append("\n");

            buff.Append("B: ");
            x = GetStack(Tower.B);
            for (int i = 0; i < GetSize(Tower.B); i++)
            {
                if (i > 0) buff.Append(", ");
                buff.Append(x[i]);
            }
            buff.Append("\n");

            buff.Append("C: ");
            x = GetStack(Tower.C);
            for (int i = 0; i < GetSize(Tower.C); i++)
            {
                if (i > 0) buff.Append(", ");
                buff.Append(x[i]);
            }
            buff.Append("\n");

            return buff.ToString();
        }

        /// <summary>
        /// Parses XML from Serialize, then pads each tower back to level slots with -1.
        /// </summary>
        public static GameState Deserialize(String xml)
        {
            var serializer = new XmlSerializer(typeof(GameState));
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] bytes = encoding.GetBytes(xml);
            MemoryStream stream = new MemoryStream(bytes);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(stream, settings);
            var dest = serializer.Deserialize(reader) as GameState;

            dest.A = Resize(dest.A, dest.level);
            dest.B = Resize(dest.B, dest.level);
            dest.C = Resize(dest.C, dest.level);
            return dest;
        }

        /// <summary>
        /// Builds a new array of newLen: the first min(newLen, x.Length) values of x, then -1; e.g.
        /// [2, 1] resized to 3 gives [2, 1, -1].
        /// </summary>
        private static int[] Resize(int[] x, int newLen)
        {
            int[] y = new int[newLen];
            int min = (newLen < x.Length) ? newLen : x.Length;
            for (int i = 0; i < min; i++)
            {
                y[i] = x[i];
            }
            for (int j = min; j < newLen; j++)
            {
                y[j] = -1;
            }
            return y;
        }

        /// <summary>
        /// Writes a clone whose arrays are trimmed to their filled size, so this state keeps its
        /// fixed-length arrays and empty slots are not written; the stream's UTF-8 bytes become the
        /// returned string.
        /// </summary>
        public string Serialize()
        {
            GameState gs = Clone();
            gs.A = Resize(gs.A, gs.GetSize(Tower.A));
            gs.B = Resize(gs.B, gs.GetSize(Tower.B));
            gs.C = Resize(gs.C, gs.GetSize(Tower.C));

            XmlSerializer xs = new XmlSerializer(typeof(GameState));
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xc = new XmlTextWriter(ms, Encoding.UTF8);
            xs.Serialize(xc, gs);

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            var x = encoding.GetChars(ms.ToArray());
            return new System.String(x);
        }
    }

    public class Move
    {
        public Tower from;
        public Tower to;
        public int disc;

        public Move(int disc, Tower from, Tower to)
        {
            this.from = from;
            this.to = to;
            this.disc = disc;
        }

        public override string ToString()
        {
            return "[" + disc + "]: " + from + " -> " + to;
        }
    }

    /// <summary>
    /// Each target gets its own clone so one run's moves don't affect the other; both runs start
    /// from disc level - 1, and the input state is not changed.
    /// </summary>
    public static List<Move> Solve(GameState state)
    {
        var stateB = state.Clone();
        var stateC = state.Clone();
        int level = state.level - 1;
        var movesToB = new List<Move>();
        var movesToC = new List<Move>();
        Algo(stateB, level, Tower.B, movesToB);
        Algo(stateC, level, Tower.C, movesToC);

        //return the shorter solution if there is one.
        return (movesToB.Count < movesToC.Count) ? movesToB : movesToC;
    }

    /// <summary>
    /// Records and applies moves that bring disc and all lower-numbered discs onto to. If disc is
    /// elsewhere, the lower discs go to the third tower, disc moves, then the lower discs follow
    /// it. E.g. A = [1, 0] with to = B gives 0: A-&gt;C, 1: A-&gt;B, 0: C-&gt;B.
    /// </summary>
    public static void Algo(GameState state, int disc, Tower to, List<Move> moves)
    {
        if (disc < 0)
        {
            return;
        }

        var loc = state.Find(disc);
        if (loc == null)
        {
            UnityEngine.Debug.Log("Cannot find disc " + disc);
        }

        if (loc.tower == to)
        {
            // disc is already at target, move the next one
            Algo(state, disc - 1, to, moves);
        }
        else
        {
            var other = OtherTower(loc.tower, to);
            Algo(state, disc - 1, other, moves);

            // adjust board state
            moves.Add(new Move(disc, loc.tower, to));
            // Moving the top of loc.tower relies on the call above having just cleared every
            // lower-numbered disc off it.
            state.Move(loc.tower, to);

            // move the remaining discs on top of "to"
            Algo(state, disc - 1, to, moves);
        }
    }

    // Alternative solution -- idea from wikipedia
    // Does not work in some cases with more than 3 levels.
    public static List<Move> CreateSolution(int level)
    {
        var moves = new List<Move>();
        // Discs are numbered n down to 1 and go from A to C with B as the spare; no GameState is
        // involved.
        Algo2(level, Tower.A, Tower.B, Tower.C, moves);
        return moves;
    }

    // Alternative solution -- idea from wikipedia
    // Does not work in some cases with more than 3 levels.
    private static void Algo2(int n, Tower from, Tower temp, Tower to, List<Move> moves)
    {
        // Moves n-1 discs to temp, disc n to its target, then the n-1 discs onto it, for 2^n - 1
        // moves; e.g. n = 2 gives 1: A->B, 2: A->C, 1: B->C.
        if (n == 0) return;
        Algo2(n - 1, from, to, temp, moves);
        moves.Add(new Move(n, from, to));
        Algo2(n - 1, temp, from, to, moves);
    }

    public static int TowerIndex(Tower tower)
    {
        switch (tower)
        {
            case Tower.A: return 0;
            case Tower.B: return 1;
            case Tower.C: return 2;
        }
        return -1;
    }

    public static Tower ToTower(int index)
    {
        switch (index)
        {
            case 0: return Tower.A;
            case 1: return Tower.B;
            case 2: return Tower.C;
        }
        return Tower.A;
    }

    /// <summary>
    /// Returns the tower that is neither argument; equal arguments fall back to A.
    /// </summary>
    public static Tower OtherTower(Tower one, Tower two)
    {
        if (one == Tower.B && two == Tower.C) { return Tower.A; }
        if (one == Tower.C && two == Tower.B) { return Tower.A; }
        if (one == Tower.A && two == Tower.C) { return Tower.B; }
        if (one == Tower.C && two == Tower.A) { return Tower.B; }
        if (one == Tower.A && two == Tower.B) { return Tower.C; }
        if (one == Tower.B && two == Tower.A) { return Tower.C; }
        return Tower.A;
    }
}
