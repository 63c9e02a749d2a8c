using System.Windows;

namespace OBDATEC
{
    //切换桩或者墙数据绘图
    public delegate void SwitchPileType();
}
