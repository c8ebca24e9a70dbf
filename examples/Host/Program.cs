// The start: boots the game and runs the player loop, for the given number of frames if one is given.
int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
GameHost.Boot();
GameHost.Run(frames);
Console.WriteLine($"{UnityEngine.Time.frameCount} frames run; active scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
