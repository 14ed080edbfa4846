namespace AlroVex.SI.Data
{
    public delegate void LegItemClickedEventHandler(object sender, LegItemClickedEventArgs e);
}
