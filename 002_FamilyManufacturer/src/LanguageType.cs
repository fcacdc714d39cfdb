namespace RebroLinkBimRv
{
    // 表示言語（/EN /JP /CN）
    public enum LanguageType
    {
        /// <summary>
        /// EN is value 0, so it is the language when no argument sets one.
        /// </summary>
        EN,
        JP,
        CN
    }
}
