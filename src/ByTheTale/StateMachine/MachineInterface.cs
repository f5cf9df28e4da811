namespace ByTheTale.StateMachine
{
    /// <summary>
    /// What a state sees of the machine that owns it.
    /// </summary>
    public interface MachineInterface
    {
        string name { get; set; }

        void ChangeState<T>() where T : State;
    }
}
