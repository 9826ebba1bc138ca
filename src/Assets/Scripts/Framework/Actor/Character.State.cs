// Whether the character takes part: a dead or disabled one lies dormant.
public partial class Character
{
    public enum CharacterState { Active, Dormant }

    public CharacterState state => IsDead || !isActiveAndEnabled ? CharacterState.Dormant : CharacterState.Active;
}
