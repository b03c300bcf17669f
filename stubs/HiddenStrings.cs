// Stand-in for the hidden string tables (ResourceStrings, StringTable, xy) whose encoded resources are not
// part of this code base. Nothing is decoded: every call returns a placeholder made from the id, such as "#1234".

public static class ResourceStrings
{
    public static string GetString(int id) => "#" + id;
}

public static class StringTable
{
    public static string pao(int id) => "#" + id;

    public static string Get(int id) => "#" + id;

    public static string str(int id) => "#" + id;

    public static string GetString(int id) => "#" + id;

    public static string ToApm(int id) => "#" + id;
}

public static class xy
{
    public static string pao(int id) => "#" + id;
}
