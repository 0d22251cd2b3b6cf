public static class LevelIntermedio { public static void Construir() { } }
