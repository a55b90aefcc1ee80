public static class Arena { public static void Run() { } }
