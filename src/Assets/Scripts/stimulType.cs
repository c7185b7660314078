// What a stimul (something an AI senses) means to the AI.
public enum stimulType
{
    threat,
}
