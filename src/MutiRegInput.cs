namespace OBDATEC
{
    /// <summary>
    /// 填写表达式，进行注浆深度注册
    /// </summary>
    public class MutiRegInput
    {
    }
}
