public static class BossLevel { public static void Construir() { } }
