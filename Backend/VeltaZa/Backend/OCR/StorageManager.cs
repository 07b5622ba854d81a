namespace VeltaZa.Backend.OCR
{
    /// <summary>
    /// 存储管理：排队的 OCR 引擎构造时取得它（其余成员未被调用）。
    /// </summary>
    class StorageManager
    {
    }
}
