namespace ObvoTra;

/// <summary>
/// All randomness goes through one shared Random instance. Random is not thread-safe, so this suits
/// single-threaded use.
/// </summary>
public static class Utility
{
    // shared random number generator with proper seeding

    private static Random random = new Random();

    // pause game until user presses any key
    public static void PressAnyKeyToContinue()
    {
        Console.WriteLine("\nPress any key to continue...");
        Console.ReadKey(true);
        Console.Clear();
    }

    // pause until key press no clear
    public static void PressAnyKey()
    {
        Console.WriteLine("\nPress any key to continue...");
        Console.ReadKey(true);
    }

    // clear the console screen
    public static void ClearScreen()
    {
        Console.Clear();
    }

    // display a formatted header with emphasis
    public static void DisplayHeader(string title)
    {
        Console.Clear();
        Console.WriteLine("╔════════════════════════════════════════════╗");
        // Titles up to 42 characters are padded so the right border lines up. Longer ones are not
        // cut and push the border out.
        Console.WriteLine("║  " + title.PadRight(42) + "║");
        Console.WriteLine("╚════════════════════════════════════════════╝\n");
    }

    // display a visual divider line
    public static void DisplayDivider()
    {
        Console.WriteLine("\n" + new string('=', 46) + "\n");
    }

    // get validated integer input from user
    // handles invalid input gracefully instead of crashing
    public static int GetIntInput(string prompt, int min, int max)
    {
        while (true)
        {
            // This loops until a value in [min, max] is entered. A null line at end of input fails
            // the parse, so the prompt repeats.
            Console.Write($"{prompt} ({min}-{max}): ");

            // try to parse input as integer
            if (int.TryParse(Console.ReadLine(), out int result) && result >= min && result <= max)
            {
                return result;
            }

            Console.WriteLine($"Invalid input.  Please enter a number between {min} and {max}.");
        }
    }

    // get validated string input from user
    public static string GetStringInput(string prompt)
    {
        while (true)
        {
            Console.Write(prompt + ": ");
            string input = Console.ReadLine();

            // check for empty input
            if (!string.IsNullOrWhiteSpace(input))
            {
                return input.Trim(); // logic for removing white-space characters
            }

            Console.WriteLine("Invalid input.  Please enter something.");
        }
    }

    // gets a bool based input from users
    public static bool GetYesNoInput(string prompt)
    {
        while (true)
        {
            Console.Write(prompt + " (Y/N): ");
            // A null line stays null, matches neither answer, and the prompt repeats.
            string input = Console.ReadLine()?.ToLower().Trim();

            // accept various forms of yes/no
            if (input == "y" || input == "yes")
                return true;
            if (input == "n" || input == "no")
                return false;

            Console.WriteLine("invalid input. Please enter Y or N.");
        }
    }

    // display a numbered list of options
    public static void DisplayNumberedList(List<string> items)
    {
        for (int i = 0; i < items.Count;  i++)
        {
            Console.WriteLine($"{i + 1}. {items[i]}");
        }
    }

    // get random number inside range min inclusive max exclusive
    public static int GetRandomInt(int min, int max)
    {
        // max is exclusive and must not be below min, or Random.Next throws
        // ArgumentOutOfRangeException. Equal bounds return min.
        return random.Next(min, max);
    }

    // get random number inclusive both ends
    public static int GetRandomIntInclusive(int min, int max)
    {
        // max must be below int.MaxValue, because max + 1 would overflow to a negative bound.
        return random.Next(min, max + 1);
    }

    // get random item from list
    public static T GetRandomItem<T>(List<T> list)
    {
        if (list.Count == 0)
            throw new ArgumentException("List cannot be empty");

        // Every index from 0 to Count - 1 is equally likely.
        return list[random.Next(list.Count)];
    }

    // shuffle list logic
    public static void SchuffleList<T>(List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // k ranges from 0 to n inclusive, so an element may stay in place, which keeps every
            // order equally likely. Lists of 0 or 1 items are left unchanged.
            int k = random.Next(n +1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
