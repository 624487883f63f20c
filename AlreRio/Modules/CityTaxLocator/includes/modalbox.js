/* Blank placeholder of outside code (modalbox.js): nothing in the module calls it. */
