namespace ObvoTra;

/// <summary>
/// The top of the stack is always the current room, with earlier rooms below it in visit order.
/// </summary>
public class PathTracker
{
    // store rooms in case player wants to backtrack
    private Stack<Room> pathStack;

    //constructor initializes empty stack for path
    public PathTracker()
    {
        pathStack = new Stack<Room>();
    }

    // add room to the path
    public void AddRoom(Room room)
    {
        pathStack.Push(room);
    }
     // go back to previous room
    public Room GoBack()
    {
        // At least one room is always kept, so going back from the first room returns null and
        // leaves the path unchanged.
        if (pathStack.Count > 1)
        {
            pathStack.Pop(); // remove current room
            return pathStack.Peek();
        }
                 return null;
    }

    // get current room
    public Room GetCurrentRoom()
    {
        if (pathStack.Count > 0)
        {
            return pathStack.Peek();
        }
        return null;
    }
    // get previous room
    public Room GetPreviousRoom()
    {
        if (pathStack.Count > 1)
        {
            // Stack.ToArray lists the top first, so index 1 is the room entered just before the
            // current one.
            return pathStack.ToArray()[1];
        }
        return null;
    }
     // can player go back anywhere
    public bool CanGoBack()
    {
        return pathStack.Count > 1;
    }

    // get all rooms in order 
    public List<Room> GetFullPath()
    {
        // A stack enumerates top first, so reversing puts the oldest room first and the current
        // room last.
        return pathStack.Reverse().ToList();
    }
    // display path in order
    public void DisplayPath()
    {
        Console.WriteLine("\n=== Your Path ===");
        List<Room> path = GetFullPath();
        for (int i = 0; i < path.Count; i++)
        {
            if (i == path.Count - 1)
            {
                Console.WriteLine($"→ Room #{path[i].RoomId} (Current)");
            }
            else
            {
                Console.WriteLine($"→ Room #{path[i].RoomId}");
            }
        }
    }

    // get while depth of path
    public int GetDepth()
    {
        return pathStack.Count;
    }

    // clear entire path 
    public void Clear()
    {
        pathStack.Clear();
    }
}
