// Stand-in for the QuaneLor namespace (an outside package): src/ imports it but uses nothing from it, so one empty type makes the namespace exist.
namespace QuaneLor
{
    public static class Package { }
}
