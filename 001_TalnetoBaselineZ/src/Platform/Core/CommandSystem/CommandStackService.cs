using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using static Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos.ItemsChangeCommandDto;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// The steps done on the open project and where the user stands among them. Undo and redo go
    /// through the command bus, so every participant moves its stack alike; a new step drops the
    /// undone ones; opening or closing a project clears the stack.
    /// </summary>
    public class CommandStackService : ICommandStackServiceWithSync
    {
        private readonly ICommandBusWithSync m_commandBus;
        private readonly List<ItemsChangeCommandDto> m_steps = new List<ItemsChangeCommandDto>();
        private int m_position;

        public CommandStackService(ICommandBusWithSync commandBus, IProjectService projectService)
        {
            m_commandBus = commandBus;
            projectService.ProjectViewModelChanged += (sender, args) =>
            {
                m_steps.Clear();
                m_position = 0;
            };
        }

        public void Undo()
        {
            if (m_position > 0)
            {
                m_commandBus.DispatchAsync(m_steps[m_position - 1].For(StackStep.Undo));
            }
        }

        public void Redo()
        {
            if (m_position < m_steps.Count)
            {
                m_commandBus.DispatchAsync(m_steps[m_position].For(StackStep.Redo));
            }
        }

        /// <summary>
        /// Takes a step that has been applied.
        /// </summary>
        public void Record(ItemsChangeCommandDto command)
        {
            switch (command.Step)
            {
                case StackStep.Do:
                    m_steps.RemoveRange(m_position, m_steps.Count - m_position);
                    m_steps.Add(command);
                    m_position++;
                    break;
                case StackStep.Undo:
                    m_position--;
                    break;
                case StackStep.Redo:
                    m_position++;
                    break;
            }
        }
    }
}
