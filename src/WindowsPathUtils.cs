/// <summary>
/// Removes the root from a path. A leading double separator drops the server and share names that
/// follow it, and a drive letter drops itself along with an optional separator after it. Any other
/// path is returned unchanged, and both slash kinds count as separators.
/// </summary>
public abstract class WindowsPathUtils
{
    internal WindowsPathUtils()
    {
    }

    #region Public Static Methods

    public static string DropPathRoot(string path)
    {
        string result = path;

        if (path != null && path.Length > 0)
        {
            if (path[0] == '\\' || path[0] == '/')
            {
                // A single leading separator is not treated as a root, so "/a/b" comes back
                // unchanged.
                if (path.Length > 1 && (path[1] == '\\' || path[1] == '/'))
                {
                    int num = 2;
                    int num2 = 2;

                    // The loop stops at the second separator after the leading pair. For
                    // "\\srv\share\dir" it stops before "dir", and num++ steps past that separator
                    // to give "dir"; "\\srv\share" gives "".
                    while (num < path.Length && (path[num] != '\\' && path[num] != '/' || --num2 > 0))
                    {
                        num++;
                    }

                    num++;

                    if (num < path.Length)
                    {
                        result = path.Substring(num);
                    }
                    else
                    {
                        result = "";
                    }
                }
            }
            else if (path.Length > 1 && path[1] == ':')
            {
                int num = 2;

                if (path.Length > 2 && (path[2] == '\\' || path[2] == '/'))
                {
                    num = 3;
                }

                // "C:\x" and "C:x" both become "x", and "C:" becomes "".
                result = result.Remove(0, num);
            }
        }

        return result;
    }

    #endregion Public Static Methods
}
