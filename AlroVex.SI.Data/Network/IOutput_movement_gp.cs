namespace AlroVex.SI.Data
{
    /// <summary>
    /// A green period of a movement (of vehicles or of pedestrians) in the timing outputs.
    /// </summary>
    public interface IOutput_movement_gp
    {
        bool Critical_mov { get; }

        int Start_phase { get; }

        int End_phase { get; }

        float Reqd_time { get; }

        string MovementDisplayID { get; }
    }
}
